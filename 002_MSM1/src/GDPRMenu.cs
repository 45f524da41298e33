using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Consent screen shown by UIController.Start until the user agrees; the agreement is saved, so it
/// is not asked again.
/// </summary>
public class GDPRMenu : MonoBehaviour
{
    public Text message;

    void Start()
    {
        message.text = SOLVEDEXLocalization.Instance.getString("GDPR_MESSAGE");
    }

    public void Agree()
    {
        SaveDataManager.Data.gdprAgree = true;
        SaveDataManager.Save();
        gameObject.SetActive(false);
    }

    public void ShowPrivacyPolicy()
    {
        Application.OpenURL(SOLVEDEXLocalization.Instance.getString("URL_PRIVACY_POLICY"));
    }

    public void ShowTermsOfService()
    {
        Application.OpenURL(SOLVEDEXLocalization.Instance.getString("URL_TERMS_OF_SERVICE"));
    }
}
