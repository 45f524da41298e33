using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One extra: title, description and its optional image, hidden when there is none.
/// </summary>
public class ExtraInfoPanel : MenuPanel
{
    public Text title;
    public Text description;
    public Image image;

    public void Init(ExtraData data, IGameContext context)
    {
        title.text = context.GetLocalizedText(data.title);
        description.text = context.GetLocalizedText(data.description);
        image.gameObject.SetActive(data.optionalImage);
        Helpers.LoadRef(image, data.optionalImage, this);
    }
}
