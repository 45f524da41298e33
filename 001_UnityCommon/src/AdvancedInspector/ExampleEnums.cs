/*
 * Display-mode choices for the inspector, covering how collections, enums, restricted values,
 * methods and text fields are drawn. Members are numbered from zero in declaration order, and
 * Unity serializes enum fields as those integers, so reordering or inserting members changes the
 * meaning of saved values.
 */
using UnityEngine;

namespace AdvancedInspector
{
    /// <summary>
    /// How a collection is displayed.
    /// </summary>
    public enum CollectionDisplay
    {
        List,
        DropDown,
        Button
    }

    /// <summary>
    /// How an enumeration is displayed.
    /// </summary>
    public enum EnumDisplay
    {
        DropDown,
        Button,
        Checkbox
    }

    /// <summary>
    /// How restricted data is displayed.
    /// </summary>
    public enum RestrictDisplay
    {
        DropDown,
        Toolbox,
        Button
    }

    /// <summary>
    /// How a method is displayed.
    /// </summary>
    public enum MethodDisplay
    {
        Button,
        Invoke
    }

    /// <summary>
    /// How a text field is displayed.
    /// </summary>
    public enum TextFieldType
    {
        Standard,
        Password,
        Area,
        Tag,
        File,
        Folder
    }
}
