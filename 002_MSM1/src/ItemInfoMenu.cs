/*
 * Init shows the item from the args, then scans all of the context's recipe rows and moves those
 * with a recipe id the context lists for this item into recipeRoot. The moved rows are remembered,
 * so onExit returns exactly them to the recipe storage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item: name, description, graphic and the recipes that make it. The recipe rows are the
/// context's shared rows, borrowed while the menu is shown and given back on exit.
/// </summary>
public class ItemInfoMenu : MenuBehaviour
{
    public Text itemName;
    public Text description;
    public Image graphic;
    public RectTransform recipeRoot;

    private ScrollRect scrollRect;
    private List<RecipeListItem> recipes = new List<RecipeListItem>();

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    public override void Init(Dictionary<string, object> args)
    {
        base.Init(args);
        if (args.ContainsKey("context"))
            UIController.Instance.CurrentContext = (IGameContext)args["context"];
        IGameContext context = UIController.Instance.CurrentContext;
        // The item arg is required and must be an ItemData.
        ItemData item = (ItemData)args["item"];

        itemName.text = context.GetLocalizedText(item.name);
        description.text = context.GetLocalizedText(item.description);
        Helpers.LoadRef(graphic, item.graphic, this);

        // Rows are matched by recipe id, so rows of other items are skipped, and an empty id list
        // moves nothing.
        List<int> recipeIds = context.GetRecipesForItem(item.id);
        foreach (RecipeListItem recipe in context.GetRecipeListItems())
        {
            if (recipeIds.Contains(recipe.getRecipeId()))
            {
                recipe.transform.SetParent(recipeRoot, false);
                recipes.Add(recipe);
            }
        }
    }

    public override float ScrollValue
    {
        get { return scrollRect.content.anchoredPosition.y; }
        set { scrollRect.content.anchoredPosition = new Vector2(scrollRect.content.anchoredPosition.x, value); }
    }

    public override void onExit()
    {
        base.onExit();
        // Only the parent changes; the times the rows display are left as they are.
        foreach (RecipeListItem recipe in recipes)
            recipe.transform.SetParent(UIController.Instance.recipeStorage);
    }
}
