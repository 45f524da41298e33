using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A structure's recipes. The rows are the context's shared recipe rows, borrowed while the menu
/// is shown; OnExit gives them back to the recipe storage with their plain times.
/// </summary>
public class ItemInfoRecipeList : MenuPanel
{
    public RectTransform contentRoot;

    private List<RecipeListItem> recipes = new List<RecipeListItem>();

    public void Init(StructureData data, IGameContext context)
    {
        foreach (RecipeListItem item in context.GetRecipeListItems())
        {
            if (data.recipes.Contains(item.getRecipeId()))
            {
                item.transform.SetParent(contentRoot, false);
                recipes.Add(item);
            }
        }
        update(data, data.level, context);
    }

    /// <summary>
    /// Recipe times shrink by the structure's speed percent at this level, read from its XP table as
    /// the info panel's speedup row reads it; castle, hotel and vault tables hold beds or slots, so
    /// they and a missing table leave 100%.
    /// </summary>
    public void update(StructureData data, int level, IGameContext context)
    {
        int speedBoost = 100;
        XPTableData xpTable = context.Data.GetXPTable(data.xpTable);
        if (xpTable != null && !data.structureName.Contains("CASTLE") && !data.structureName.Contains("HOTEL") && !data.structureName.Contains("VAULT"))
        {
            speedBoost = Math.Max(100, context.TableValueAsPercent(xpTable, level));
        }
        foreach (RecipeListItem item in recipes)
        {
            item.update(speedBoost);
        }
    }

    public void OnExit()
    {
        foreach (RecipeListItem item in recipes)
        {
            item.update(100);
            item.transform.SetParent(UIController.Instance.recipeStorage);
        }
    }
}
