/*
 * Forwards a click to clickAction, ignoring clicks while it is still null.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SelectionItem : MonoBehaviour
{
    public Text text;
    public Action clickAction = null;

    public void OnClick()
    {
        if (clickAction != null)
            clickAction();
    }
}
