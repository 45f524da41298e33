namespace AdvancedInspector
{
    /// <summary>
    ///		Represents the method that will handle the Refreshed event of a AdvancedInspector.
    /// </summary>
    /// <param name="rebuild">When true, requests a complete rebuild of the inspectors.</param>
    public delegate void AdvancedInspectorForceRefresh(bool rebuild);
}
