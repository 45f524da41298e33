namespace AdvancedInspector
{
    /// <summary>
    ///		Represents a method named Changed that will perform an action at the circumstantial moment.
    ///		The meaning of the event depends on the context of the action.
    /// </summary>
    /// <param name="sender">Object that sends the event.</param>
    /// <param name="args">Action arguments.</param>
    public delegate void ActionEventHandler(object sender, object[] args);
}
