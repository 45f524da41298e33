/*
 * One list row for a structure. Init shows the localized name, a subtitle only for MSM1 obstacles,
 * and the structure's graphic, and stores the data, context and tab id. Clicking pushes the
 * structure info menu with those three values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Networking;

using UnityCommon;
using DLC;

public class StructureListItem : MonoBehaviour {

    public Image portrait;
    public Text structureName;
    public Text subTitle;
    public Image bg;
    public StructureData structureData;

    private IGameContext context;
    private int tab_id;

    public int getStructureId()
    {
        return structureData.id;
    }

    public void Init(StructureData structureData, IGameContext context, int tabId)
    {
        this.structureData = structureData;
        this.context = context;
        this.tab_id = tabId;
        structureName.text = context.GetLocalizedText(structureData.structureName);
        // For every other row the subtitle object is destroyed, not just hidden.
        if (this.context == UIController.Instance.MSM1Context && structureData.structureType.Equals("obstacle"))
        {
            subTitle.text = "(" + context.GetLocalizedText(((MSM1.GameContext)this.context).GetSubtitleForObstacle(structureData.id)) + ")";
        }
        else
        {
            Destroy(subTitle.gameObject);
        }


        if (structureData.graphic != null)
        {
            Helpers.LoadRef(portrait, structureData.graphic, UIController.Instance);
        }
    }

    public void onClick()
    {
        // The keys structure, context and tab_id are what the info menu receives in its args.
        UIController.Instance.PushMenu("StructureInfoMenu", new Dictionary<string, object>
                                                            {
                                                                {"structure", structureData},
                                                                {"context", this.context},
                                                                {"tab_id", this.tab_id}
                                                            });
    }

}
