using UnityEngine;

namespace AdvancedInspector
{
    /// <summary>
    ///		Represents a method named Changed that will perform an action of type Collider.
    /// </summary>
    /// <param name="sender">Object that sends the event.</param>
    /// <param name="value">Value.</param>
    public delegate void ColliderEventHandler(object sender, Collider value);
}
