namespace AdvancedInspector
{
    /// <summary>
    ///		Represents a method named Changed that will perform an action of type boolean.
    /// </summary>
    /// <param name="sender">Object that sends the event.</param>
    /// <param name="value">Value.</param>
    public delegate void BoolEventHandler(object sender, bool value);
}
