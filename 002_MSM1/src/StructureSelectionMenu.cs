/*
 * Builds a menu of category buttons from a prefab and picks the set and icons by whether the
 * current game context is the MSM1 context. Each button's click pushes a list menu and passes on
 * the context captured in Init. The two structure list buttons for each context also pass an
 * integer option code. Init may first replace the UIController's current context from its args, so
 * it must run before any button handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityCommon.Singleton;

public class StructureSelectionMenu : MenuBehaviour
{
    public RectTransform contentRoot = null;
    public StructureSelectionItem structureSelectionItemPrefab = null;
    public RectTransform optionHolder = null;
    public UnityEngine.Sprite decorationIconMSM = null;
    public UnityEngine.Sprite decorationIconDOF = null;
    public UnityEngine.Sprite obstacleIconMSM = null;
    public UnityEngine.Sprite obstacleIconDOF = null;
    public UnityEngine.Sprite itemIcon = null;
    public UnityEngine.Sprite currencyIconMSM = null;
    public UnityEngine.Sprite currencyIconDOF = null;

    /// <summary>
    /// Set once in Init and forwarded unchanged to every menu pushed from here.
    /// </summary>
    private IGameContext context;

    /// <summary>
    /// Codes sent under the "option" key: 0 to 2 for the MSM1 context, 3 to 6 for the other;
    /// TabMenu reads the STRUCTURES codes.
    /// </summary>
    public const int STRUCTURES_MSM1  = 0;
    public const int DECORATIONS_MSM1 = 1;
    public const int OBSTACLES_MSM1   = 2;

    public const int STRUCTURES_MSM2  = 3;
    public const int DECORATIONS_MSM2 = 4;
    public const int OBSTACLES_MSM2   = 5;
    public const int ITEMS_MSM2 = 6;

    public override void Init(System.Collections.Generic.Dictionary<string, object> args)
    {
        base.Init(args);

        // A supplied "context" overrides the controller's current context for everything that
        // reads it later, TabMenu included; without the key the existing one is kept.
        if (args.ContainsKey("context"))
            UIController.Instance.CurrentContext = (IGameContext)args["context"];

        context = UIController.Instance.CurrentContext;
        // This is a reference comparison, so any context other than MSM1Context gets the
        // four-button set, which includes items.
        if (context == UIController.Instance.MSM1Context)
        {
            AddOption(
                "HEADING_DECORATIONS",
                DecorationsMSM1,
                decorationIconMSM
            );
            AddOption(
                "HEADING_OBSTACLES",
                ObstaclesMSM1,
                obstacleIconMSM
            );
            AddOption(
                "HEADING_CURRENCY",
                CurrencyMSM1,
                currencyIconMSM
            );
        } else
        {
            AddOption(
                "HEADING_DECORATIONS",
                DecorationsMSM2,
                decorationIconDOF
            );
            AddOption(
                "HEADING_OBSTACLES",
                ObstaclesMSM2,
                obstacleIconDOF
            );
            AddOption(
                "HEADING_ITEMS",
                Items,
                itemIcon
            );
            AddOption(
                "HEADING_CURRENCY",
                CurrencyMSM2,
                currencyIconDOF
            );
        }
    }

    /// <summary>
    /// The clone's label text comes from the localization table using the key, not the key itself.
    /// Parenting with worldPositionStays false lets the clone take its layout from optionHolder.
    /// Buttons appear in the order the AddOption calls are made.
    /// </summary>
    private void AddOption(string title, Action onClick, Sprite sprite)
    {
        StructureSelectionItem ssItem = Instantiate(structureSelectionItemPrefab);
        ssItem.text.text = SOLVEDEXLocalization.Instance.getString(title);
        ssItem.image.sprite = sprite;
        ssItem.clickAction = onClick;
        ssItem.transform.SetParent(optionHolder, false);
    }

    public void DecorationsMSM1()
    {
        // Example: the MSM1 decorations button sends option 1 along with the captured context.
        UIController.Instance.PushMenu("StructureListMenu", new System.Collections.Generic.Dictionary<string, object>() {
            { "context", context },
            { "option", DECORATIONS_MSM1 }
        });
    }

    public void ObstaclesMSM1()
    {
        UIController.Instance.PushMenu("StructureListMenu", new System.Collections.Generic.Dictionary<string, object>() {
            { "context", context },
            { "option", OBSTACLES_MSM1 }
        });
    }
    public void CurrencyMSM1()
    {
        // Currency lists receive only the context, with no option code.
        UIController.Instance.PushMenu("CurrencyListMenu", new System.Collections.Generic.Dictionary<string, object>() {
            { "context", context }
        });
    }

    public void DecorationsMSM2()
    {
        UIController.Instance.PushMenu("StructureListMenu", new System.Collections.Generic.Dictionary<string, object>() {
            { "context", context },
            { "option", DECORATIONS_MSM2 }
        });
    }

    public void ObstaclesMSM2()
    {
        UIController.Instance.PushMenu("StructureListMenu", new System.Collections.Generic.Dictionary<string, object>() {
            { "context", context },
            { "option", OBSTACLES_MSM2 }
        });
    }

    public void Items()
    {
        // The item list likewise gets only the context.
        UIController.Instance.PushMenu("ItemListMenu", new System.Collections.Generic.Dictionary<string, object> 
        { 
            { "context", context } 
        });
    }

    public void CurrencyMSM2()
    {
        UIController.Instance.PushMenu("CurrencyListMenu", new System.Collections.Generic.Dictionary<string, object>() {
            { "context", context }
        });
    }
}
