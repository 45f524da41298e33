/*
 * Fills one currency row, with its texts localized through the game context and its graphic loaded
 * asynchronously.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Currency row: graphic, name and description.
/// </summary>
public class CurrencyListItem : MonoBehaviour
{
    public Image graphic;
    public Text currencyName;
    public Text description;
    public Image bg;

    public void Init(CurrencyData currencyData, IGameContext context)
    {
        currencyName.text = context.GetLocalizedText(currencyData.name);
        description.text = context.GetLocalizedText(currencyData.description);
        // The sprite arrives later; an unset graphic leaves the image as it is.
        Helpers.LoadRef(graphic, currencyData.graphic, this);
    }
}
