namespace AdvancedInspector
{
    /// <summary>
    ///		Represents a method named Changed that will perform an action of type integer.
    /// </summary>
    /// <param name="sender">Object that sends the event.</param>
    /// <param name="value">Value.</param>
    public delegate void IntEventHandler(object sender, int value);
}
