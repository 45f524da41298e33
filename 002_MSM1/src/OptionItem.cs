/*
 * Forwards a click to the action its owner stored in clickAction.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class OptionItem : MonoBehaviour
{
    public Text text;
    public Action clickAction = null;

    public void OnClick()
    {
        // Clicks before an action is assigned do nothing.
        if(clickAction != null)
            clickAction();
    }
}
