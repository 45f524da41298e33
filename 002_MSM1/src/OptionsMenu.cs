/*
 * Builds the options screen. Init sets the localized title and a version line, then creates one
 * clickable OptionItem per entry in a fixed order. Each handler records an OPTION_BUTTON_CLICK
 * metric with a "button" value. It then either opens a URL looked up in the localization table or,
 * for Credits, pushes CreditsMenu with the current context. Facebook, Twitter, MSM and MSM2 follow
 * the same pattern, but Init does not add them as options.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DLC;
using metrics;

public class OptionsMenu : MenuBehaviour
{
    public RectTransform contentRoot = null;
    public Text TitleText = null;
    public Text VersionText = null;
    public OptionItem optionItemPrefab = null;
    public RectTransform optionHolder = null;

    public override void Init(Dictionary<string, object> args) {
        base.Init(args);

        TitleText.text = SOLVEDEXLocalization.Instance.getString("TAB_OPTIONS");

        // Produces "<localized label> <version string> (<revision>)".
        VersionText.text = string.Format("{0} {1} ({2})", SOLVEDEXLocalization.Instance.getString("TITLE_CLIENT_VERSION"), ClientVersion.GetClientVersionString(), ClientVersion.Revision);

        // Create options
        AddOption("CONTACT_SUPPORT", Support);
        // Each call appends to optionHolder, so the on-screen order follows these calls: support
        // first, credits last.
        AddOption("RATE_US", RateUs);
        AddOption("PRIVACY_POLICY", PrivacyPolicy);
        AddOption("TERMS_OF_SERVICE", TermsOfService);
        AddOption("CREDITS", Credits);
    }

    /// <summary>
    /// title is a localization key, not display text. The item is parented with worldPositionStays
    /// false so it adopts the holder's layout.
    /// </summary>
    private void AddOption(string title, System.Action onClick) {
        OptionItem item = GameObject.Instantiate(optionItemPrefab);
        item.text.text = SOLVEDEXLocalization.Instance.getString(title);
        item.clickAction = onClick;
        item.transform.SetParent(optionHolder, false);
    }

    public void PrivacyPolicy() {
        MetricsManager.LogEvent(EventNames.OPTION_BUTTON_CLICK, "button", "PRIVACY_POLICY");
        // The URL itself is a localized string, so each language can point to a different page.
        Application.OpenURL(SOLVEDEXLocalization.Instance.getString("URL_PRIVACY_POLICY"));
    }

    public void TermsOfService() {
        MetricsManager.LogEvent(EventNames.OPTION_BUTTON_CLICK, "button", "TERMS_OF_SERVICE");
        Application.OpenURL(SOLVEDEXLocalization.Instance.getString("URL_TERMS_OF_SERVICE"));
    }

    public void Support() {
        MetricsManager.LogEvent(EventNames.OPTION_BUTTON_CLICK, "button", "SUPPORT");
        Application.OpenURL(SOLVEDEXLocalization.Instance.getString("URL_SUPPORT"));
    }

    public void Facebook() {
        MetricsManager.LogEvent(EventNames.OPTION_BUTTON_CLICK, "button", "FACEBOOK");
        Application.OpenURL(SOLVEDEXLocalization.Instance.getString("URL_MSM_FACEBOOK"));
    }

    public void Twitter() {
        MetricsManager.LogEvent(EventNames.OPTION_BUTTON_CLICK, "button", "TWITTER");
        Application.OpenURL(SOLVEDEXLocalization.Instance.getString("URL_MSM_TWITTER"));
    }

    public void RateUs() {
        string urlKey = "URL_STORE_ANDROID";

        // The logged value joins prefix and key, giving "RATE_US_URL_STORE_ANDROID".
        metrics.MetricsManager.LogEvent(metrics.EventNames.OPTION_BUTTON_CLICK, "button", "RATE_US_" + urlKey);

        Application.OpenURL(SOLVEDEXLocalization.Instance.getString(urlKey));
    }

    public void MSM() {
        string urlKey = "URL_MSM1_ANDROID";

        metrics.MetricsManager.LogEvent(metrics.EventNames.OPTION_BUTTON_CLICK, "button", urlKey);

        Application.OpenURL(SOLVEDEXLocalization.Instance.getString(urlKey));
    }

    public void MSM2() {
        string urlKey = "URL_MSM2_ANDROID";

        metrics.MetricsManager.LogEvent(metrics.EventNames.OPTION_BUTTON_CLICK, "button", urlKey);

        Application.OpenURL(SOLVEDEXLocalization.Instance.getString(urlKey));
    }

    public void Credits() {
        metrics.MetricsManager.LogEvent(metrics.EventNames.OPTION_BUTTON_CLICK, "button", "CREDITS");
        // Opens an in-app menu rather than a URL, passing the current context along.
        IGameContext context = UIController.Instance.CurrentContext;
        UIController.Instance.PushMenu("CreditsMenu", new Dictionary<string, object> {
            { "context", context },
        });
    }
}
