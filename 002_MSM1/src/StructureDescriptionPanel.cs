/*
 * Shows a structure's description text, looked up as localized text through the given game
 * context.
 */
using UnityEngine;
using UnityEngine.UI;

public class StructureDescriptionPanel : MenuPanel {

    public Text description;

    public void Init(StructureData data, IGameContext context)
    {
        description.text = context.GetLocalizedText(data.description);
    }
}
