/*
 * Title screen. It shows a localized loading status with an optional percentage and opens
 * localized legal URLs. Leaving it destroys this object, pushes the next menu, requests the
 * "on_app_launch" ad placement and logs how the screen was left.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityCommon.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class TitleScreen : MonoBehaviour
{
    public Button continueButton;
    public Button continueScreenButton;
    public Text loadingStatus;
    public GameObject loadingSpinner;
    public Text officialGuideText;
    public Button privacyPolicyButton;
    public GameObject logo;

    public void UpdateLoadStatus(string text, float numerator = 0.0f, float denominator = 0.0f)
    {
        string status = SOLVEDEXLocalization.Instance.getString( text );
        // A percentage is appended only for a positive denominator, and the ratio times 100 is
        // truncated to a whole number: 1 of 4 gives 25%.
        if (denominator > 0.0f)
        {
            status += string.Format(" {0}%", (int)(100 * numerator / denominator) );
        }

        loadingStatus.text = status;
    }

    public void ShowPrivacyPolicy()
    {
        // The URL is read from the localization table, so it can differ by language.
        Application.OpenURL(SOLVEDEXLocalization.Instance.getString("URL_PRIVACY_POLICY"));
    }

    public void ShowTermsOfService()
    {
        Application.OpenURL(SOLVEDEXLocalization.Instance.getString("URL_TERMS_OF_SERVICE"));
    }

    public void NextScreen()
    {
        // Unity defers Destroy to the end of the frame, so the calls below still run.
        Destroy(gameObject);
        UIController.Instance.PushMenu("MonsterListMenu", new Dictionary<string, object>() {
            { "context", UIController.Instance.CurrentContext }
        });
        AdSupport.showPlacement("on_app_launch", string.Empty, true, false);
        metrics.MetricsManager.LogEvent(metrics.EventNames.TITLE_SCREEN, "status","clicked");
    }

    /// <summary>
    /// Lets the caller choose the menu and args, unlike NextScreen's fixed MonsterListMenu; the
    /// metric records "forced" rather than "clicked".
    /// </summary>
    public void ForceNextScreen(string menuId, Dictionary<string, object> args)
    {
        Destroy(gameObject);
        UIController.Instance.PushMenu(menuId, args);
        AdSupport.showPlacement("on_app_launch", string.Empty, true, false);
        metrics.MetricsManager.LogEvent(metrics.EventNames.TITLE_SCREEN, "status","forced");
    }
}
