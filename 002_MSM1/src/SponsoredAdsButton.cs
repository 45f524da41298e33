using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Native ad row in a list: reports its impression when filled and its click when tapped, which
/// opens the ad's action.
/// </summary>
public class SponsoredAdsButton : MonoBehaviour
{
    public Image bg;
    public Text title;
    public Text description;

    private NativeAd ad;

    public void SetBackgroundColor(Color c)
    {
        bg.color = c;
    }

    public void Init(NativeAd ad)
    {
        this.ad = ad;
        title.text = ad.title;
        description.text = ad.description;
        ad.reportImpression();
    }

    public void onClick()
    {
        if (ad != null)
        {
            ad.reportClick();
            Application.OpenURL(ad.action);
        }
    }
}
