using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item in a recipe row; a tap opens the item's info menu. RecipeListItem sets the icon and
/// count through GetComponentInChildren.
/// </summary>
public class RecipeListItemImage : MonoBehaviour
{
    public Image icon;
    public Text count;

    private ItemData itemData;
    private IGameContext context;

    public void Init(ItemData itemData, IGameContext context)
    {
        this.itemData = itemData;
        this.context = context;
    }

    public void onClick()
    {
        if (itemData != null)
        {
            UIController.Instance.PushMenu("ItemInfoMenu", new Dictionary<string, object>
            {
                {"item", itemData},
                {"context", context}
            });
        }
    }
}
