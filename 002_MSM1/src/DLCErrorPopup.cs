using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start-up error with a retry: a failed lookup retries the lookup, any other error the download.
/// </summary>
public class DLCErrorPopup : MonoBehaviour
{
    public Text message;

    private bool isUrlError;

    public void Init(string messageKey, bool isUrlError)
    {
        this.isUrlError = isUrlError;
        message.text = SOLVEDEXLocalization.Instance.getString(messageKey);
    }

    public void OnRetry()
    {
        if (isUrlError)
            UIController.Instance.onGetDlcURL();
        else
            UIController.Instance.onDownloadDLC();
    }
}
