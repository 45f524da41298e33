/*
 * Binds one item row to its ItemData and context, keeping both so the tap can pass them to
 * ItemInfoMenu in the args.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Item row; a tap opens the item's info menu.
/// </summary>
public class ItemListItem : MonoBehaviour
{
    public Image graphic;
    public Text itemName;
    public Image bg;

    private ItemData itemData;
    private IGameContext context;

    public void Init(ItemData itemData, IGameContext context)
    {
        this.itemData = itemData;
        this.context = context;
        itemName.text = context.GetLocalizedText(itemData.name);
        // The graphic fades in once it has loaded; an unset reference leaves the image as it is.
        Helpers.LoadRef(graphic, itemData.graphic, this);
    }

    public void onClick()
    {
        UIController.Instance.PushMenu("ItemInfoMenu", new Dictionary<string, object>
        {
            {"item", itemData},
            {"context", context}
        });
    }
}
