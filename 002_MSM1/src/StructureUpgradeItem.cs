/*
 * Portrait button for one structure. Init stores the id and callback and loads the sprite
 * reference into the portrait against the current menu; onClick hands the stored id to the
 * callback and does nothing when none was given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityCommon.Singleton;

public class StructureUpgradeItem : MonoBehaviour
{
    public Image portrait;

    private Action<int> onItemSelected = null;
    private int structureId = 0;

    public void Init(int structureId, DLC.SpriteRef graphic, Action<int> onSelected)
    {
        onItemSelected = onSelected;

        this.structureId = structureId;

        Helpers.LoadRef(portrait, graphic, UIController.Instance.CurrentMenu);
    }

    public void onClick()
    {
        if (onItemSelected != null)
        {
            onItemSelected(structureId);
        }
    }
}
