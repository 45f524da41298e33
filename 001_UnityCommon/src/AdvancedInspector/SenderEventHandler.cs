using System;

namespace AdvancedInspector
{
    /// <summary>
    ///		Represents a method named Changed that will perform an action for a sender.
    /// </summary>
    /// <param name="sender">Object that sends the event.</param>
    public delegate void SenderEventHandler(object sender);
}
