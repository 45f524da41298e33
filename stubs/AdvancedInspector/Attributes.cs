// Stand-in for the parts of the Advanced Inspector editor add-on that the shipped
// AdvancedInspector folder lacks: its attributes and the Description and HelpItem classes.
// They only mark members and types for the editor.
using System;

namespace AdvancedInspector
{
    /// <summary>Base of the attributes that go on fields.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public abstract class FieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class AdvancedInspectorAttribute : Attribute
    {
        public bool InspectDefaultItems;
        public bool ShowScript = true;

        public AdvancedInspectorAttribute() { }

        public AdvancedInspectorAttribute(bool inspectDefaultItems, bool showScript)
        {
            InspectDefaultItems = inspectDefaultItems;
            ShowScript = showScript;
        }
    }

    /// <summary>Stops the inspector from walking into the base classes of the type.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class IgnoreBase : Attribute { }

    /// <summary>A name and a longer text shown for an item.</summary>
    public class Description
    {
        public string Name;
        public string Text;

        public Description(string name, string text)
        {
            Name = name;
            Text = text;
        }
    }

    /// <summary>A help line shown under an item.</summary>
    public class HelpItem { }
}
