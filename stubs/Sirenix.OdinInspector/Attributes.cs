// Stand-in for the Odin Inspector attributes (an editor add-on). They only mark members for the
// editor; nothing reads them at run time.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public abstract class OdinAttribute : Attribute { }

    public class ShowInInspectorAttribute : OdinAttribute { }
    public class HideLabelAttribute : OdinAttribute { }
    public class DisplayAsStringAttribute : OdinAttribute { }
    public class HideMonoScriptAttribute : OdinAttribute { }
    public class AssetsOnlyAttribute : OdinAttribute { }

    public class LabelTextAttribute : OdinAttribute
    {
        public string Text;
        public LabelTextAttribute(string text) { Text = text; }
    }

    public class PropertyOrderAttribute : OdinAttribute
    {
        public float Order;
        public PropertyOrderAttribute(float order = 0) { Order = order; }
    }
}
