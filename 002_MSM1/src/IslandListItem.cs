/*
 * Binds one island row to its IslandData and context, keeping both so the tap can hand them to
 * IslandInfoMenu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Island row; a tap opens the island's info menu. Earnings above 0 are shown, 0 hides them.
/// </summary>
public class IslandListItem : MonoBehaviour
{
    public Image image;
    public Text islandName;
    public Text earningsText;
    public Image bg;

    private IslandData islandData;
    private IGameContext context;

    public void Init(IslandData islandData, IGameContext context, int earnings)
    {
        this.islandData = islandData;
        this.context = context;
        islandName.text = context.GetLocalizedText(islandData.islandName);
        // The text is set even for 0 and then hidden; IslandListMenu passes 0, so its rows show no
        // earnings.
        earningsText.text = earnings.ToString();
        earningsText.gameObject.SetActive(earnings > 0);
        // Uses listImage, the row thumbnail, not the image shown in the info menu.
        Helpers.LoadRef(image, islandData.listImage, this);
    }

    public void onClick()
    {
        UIController.Instance.PushMenu("IslandInfoMenu", new Dictionary<string, object>
        {
            {"context", context},
            {"island", islandData}
        });
    }
}
