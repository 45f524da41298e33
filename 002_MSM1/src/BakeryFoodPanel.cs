/*
 * Fills the bakery panel from a structure's bakeryExtraInfo, one line per food, using localized
 * labels from the current game context.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bakery's foods, one line each, e.g. "Snack: 5 Food, 25 Coins, 00:00:30, 1 XP".
/// </summary>
public class BakeryFoodPanel : MenuPanel
{
    public Text title;
    public Text foods;

    public void Init(StructureData data)
    {
        IGameContext context = UIController.Instance.CurrentContext;
        // The title text is reused below as the unit word after each food amount.
        title.text = context.GetLocalizedText("CURRENCY_FOOD");
        // The food time is in seconds and is shown as hours, minutes and seconds, so 90 becomes
        // 00:01:30.
        foods.text = string.Join("\n", data.bakeryExtraInfo.Select(food => string.Format("{0}: {1} {2}, {3} {4}, {5}, {6} {7}",
            context.GetLocalizedText(food.label), food.food, title.text, food.cost, context.GetLocalizedText("CURRENCY_COINS"),
            TimeSpan.FromSeconds(food.time).ToString(@"hh\:mm\:ss"), food.xp, SOLVEDEXLocalization.Instance.getString("LABEL_XP"))));
    }
}
