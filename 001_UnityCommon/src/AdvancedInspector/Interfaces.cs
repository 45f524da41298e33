/*
 * Contracts that an inspector can query on inspected objects or attributes. Most methods receive
 * parallel arrays of the selected instances and their current values, so a single answer covers a
 * multi-object selection. IRuntimeAttribute names a method and template types and holds a delegate
 * list. Its generic form and IMenu expose Invoke, which takes an index, an instance and a value.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace AdvancedInspector
{
    public interface ICopiable
    {
        bool Copiable(object destination);
    }

    public interface ICopy
    {
        object Copy(object destination);
    }

    public interface IDataChanged
    {
        void DataChanged();
        event GenericEventHandler OnDataChanged;
    }

    public interface IDescriptor
    {
        Description GetDescription(object[] instances, object[] values);
    }

    public interface IExpandable
    {
        bool IsExpandable(object[] instances, object[] values);
        bool IsExpanded(object[] instances, object[] values);
        bool IsAlwaysExpanded(object[] instances, object[] values);
    }

    public interface IHelp
    {
        IList<HelpItem> GetHelp(object[] instances, object[] values);
    }

    public interface IInspect
    {
        object[] Inspect { get; }
    }

    public interface IInspectorRunning
    {
        void OnHeaderGUI();
        void OnFooterGUI();
    }

    /// <summary>
    /// IMenu inherits the runtime attribute members, so a menu entry also names a method and
    /// carries delegates alongside its menu label.
    /// </summary>
    public interface IMenu : IRuntimeAttribute
    {
        void Invoke(int index, object instance, object value);
        string MenuItemName { get; }
    }

    public interface IPicker
    {
        bool IsPickingAvailable(object[] instances, object[] values);
    }

    public interface IPreview
    {
        UnityEngine.Object[] Preview { get; }
    }

    public interface IReadOnly
    {
        bool IsReadOnly(object[] instances, object[] values);
    }

    public interface IRestrict
    {
        IList GetRestricted(object[] instances, object[] values);
        RestrictDisplay GetDisplay(object[] instances, object[] values);
        /// <summary>
        /// Pairs with GetDisplay to lay out the restricted choices, where the display mode comes
        /// from RestrictDisplay.
        /// </summary>
        int GetItemsPerRow(object[] instances, object[] values);
    }

    public interface IRuntimeAttribute
    {
        string MethodName { get; }
        Type Template { get; }
        Type TemplateStatic { get; }
        /// <summary>
        /// The list has a setter, so it can be filled or replaced after the attribute is
        /// constructed.
        /// </summary>
        List<Delegate> Delegates { get; set; }
    }

    public interface IRuntimeAttribute<T> : IRuntimeAttribute
    {
        /// <summary>
        /// Adds a typed result to the invoke, unlike IMenu's void Invoke with the same parameters.
        /// </summary>
        T Invoke(int index, object instance, object value);
    }

    public interface IRuntimeType
    {
        /// <summary>
        /// This overloads object.GetType rather than hiding it, because the parameter list differs.
        /// </summary>
        Type GetType(object[] instances, object[] values);
    }

    public interface ISpacing
    {
        int GetAfter(object[] instances, object[] values);
        int GetBefore(object[] instances, object[] values);
    }

    public interface IVisibility
    {
        bool IsItemVisible(object[] instances, object[] values);
        InspectorLevel GetItemLevel(object[] instances, object[] values);
        int GetItemPriority(object[] instances, object[] values);
    }
}
