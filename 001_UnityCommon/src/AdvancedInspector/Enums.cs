/*
 * Help placement, help severity, and the inspector detail level an item belongs to.
 */
namespace AdvancedInspector
{
    public enum HelpPosition
    {
        After,
        Before
    }

    public enum HelpType
    {
        None,
        Info,
        Warning,
        Error
    }

    public enum InspectorLevel
    {
        Basic,
        Advanced,
        Debug
    }
}
