namespace AdvancedInspector
{
    /// <summary>
    ///		Represents a method named Changed that will perform a generic action.
    /// </summary>
    public delegate void GenericEventHandler();
}
