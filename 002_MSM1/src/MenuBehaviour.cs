/*
 * Base component for menus that keeps each menu's name and argument dictionary in createInfo, so
 * that scroll position stored by onExit is restored by a later onEnter with the same args.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuBehaviour : MonoBehaviour
{
    public int tabId = -1;

    public struct CreateInfo
    {
        public string name;
        public Dictionary<string, object> args;

        public CreateInfo(string name, Dictionary<string, object> args)
        {
            this.name = name;
            this.args = args;
        }
    }

    public CreateInfo createInfo { get; set; }

    public virtual void Init(Dictionary<string, object> args)
    {
    }

    public virtual float ScrollValue { get; set; }

    public virtual void onEnter()
    {
        if (createInfo.args.ContainsKey("scroll"))
        {
            // The unboxing cast needs a boxed float, which is what onExit stores.
            ScrollValue = (float) createInfo.args["scroll"];
        }
    }

    public virtual void onExit()
    {
        // CreateInfo is a struct returned by copy, but args is a shared dictionary reference, so
        // this write lasts.
        createInfo.args["scroll"] = ScrollValue;
    }

    public virtual bool HasFilter()
    {
        return false;
    }
}
