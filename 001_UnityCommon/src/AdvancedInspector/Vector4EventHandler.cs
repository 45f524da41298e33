using UnityEngine;

namespace AdvancedInspector
{
    /// <summary>
    ///		Represents a method named Changed that will perform an action of type Vector4.
    /// </summary>
    /// <param name="sender">Object that sends the event.</param>
    /// <param name="value">Value.</param>
    public delegate void Vector4EventHandler(object sender, Vector4 value);
}
