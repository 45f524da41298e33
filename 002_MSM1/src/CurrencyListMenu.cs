/*
 * Init makes any passed context current and builds that game's rows on the first visit only. It
 * then moves every stored row into this menu's scroll content, colouring each by its position. The
 * loaded flags on UIController and the row list on the context are shared by later visits, so once
 * a game's flag is set its rows are not built again. onExit reparents the rows to the currency
 * storage, where the next visit takes them again.
 */
using System.Collections.Generic;
using System.Linq;
using DLC;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The currencies of the current game, read from the guide database's table for that game. Rows
/// are built once per game into the currency storage, kept on the context and borrowed on each
/// visit.
/// </summary>
public class CurrencyListMenu : MenuBehaviour
{
    private ScrollRect scrollRect;
    private List<CurrencyListItem> currencies = new List<CurrencyListItem>();

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    public override void Init(Dictionary<string, object> args)
    {
        base.Init(args);
        UIController ui = UIController.Instance;
        if (args.ContainsKey("context"))
            ui.CurrentContext = (IGameContext)args["context"];
        IGameContext context = ui.CurrentContext;
        // Picks which loaded flag and which database table to use; any context other than
        // MSM1Context is treated as MSM2 and cast to its GameContext.
        bool msm1 = context == ui.MSM1Context;

        if (!(msm1 ? ui.currenciesLoadedMSM1 : ui.currenciesLoadedMSM2))
        {
            IEnumerable<CurrencyData> data = msm1
                ? ((MSM1.GameContext)context).GuideDB.Table<MSM1.Currency>().ToList().Select(c => NewCurrency(c.name, c.description, c.graphic))
                : ((MSM2.GameContext)context).GuideDB.Table<MSM2.GameContext.Currency>().ToList().Select(c => NewCurrency(c.name, c.description, c.graphic));
            foreach (CurrencyData currency in data)
            {
                CurrencyListItem item = Instantiate(ui.currencyListItemPrefab, ui.currencyStorage, false);
                item.Init(currency, context);
                context.GetCurrencyListItems().Add(item);
            }
            if (msm1) ui.currenciesLoadedMSM1 = true; else ui.currenciesLoadedMSM2 = true;
        }

        int listIndex = 0;
        foreach (CurrencyListItem item in context.GetCurrencyListItems())
        {
            // The colour follows position, so rows are recoloured on every visit rather than
            // keeping the colour from their first build.
            item.bg.color = ui.settings.getListColor(listIndex++);
            item.transform.SetParent(scrollRect.content, false);
            currencies.Add(item);
        }
    }

    static CurrencyData NewCurrency(string name, string description, string graphic)
    {
        return new CurrencyData { name = name, description = description, graphic = new SpriteRef { guid = graphic } };
    }

    /// <summary>
    /// Reads and writes only the content's vertical anchored offset and keeps x unchanged.
    /// </summary>
    public override float ScrollValue
    {
        get { return scrollRect.content.anchoredPosition.y; }
        set { scrollRect.content.anchoredPosition = new Vector2(scrollRect.content.anchoredPosition.x, value); }
    }

    public override void onExit()
    {
        base.onExit();
        foreach (CurrencyListItem item in currencies)
            item.transform.SetParent(UIController.Instance.currencyStorage);
    }
}
