using UnityEngine;

namespace AdvancedInspector
{
    /// <summary>
    ///		Represents a method named Changed that will perform an action of type Vector3.
    /// </summary>
    /// <param name="sender">Object that sends the event.</param>
    /// <param name="value">Value.</param>
    public delegate void Vector3EventHandler(object sender, Vector3 value);
}
