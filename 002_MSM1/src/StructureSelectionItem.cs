/*
 * Holds a label and image for one selectable entry and runs clickAction when clicked, doing
 * nothing if none is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Networking;

using UnityCommon;

using DLC;

public class StructureSelectionItem : MonoBehaviour {

    public Text text;
    public Image image;
    public Action clickAction;


    public void OnClick()
    {
        if (clickAction != null)
        {
            clickAction();
        }
    }

}
