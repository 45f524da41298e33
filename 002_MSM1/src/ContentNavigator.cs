using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using metrics;

/// <summary>
/// Top bar: back while there is history, the filter button for menus that have a filter, and the
/// switch between the two games.
/// </summary>
public class ContentNavigator : MonoBehaviour
{
    public Button backButton;
    public Button filterButton;

    void Start()
    {
        UIController.Instance.MenuSwitched += UpdateButtons;
        UpdateButtons();
    }

    void UpdateButtons()
    {
        MenuBehaviour menu = UIController.Instance.CurrentMenu;
        backButton.gameObject.SetActive(UIController.Instance.HistoryLength > 0);
        filterButton.gameObject.SetActive(menu != null && menu.HasFilter());
    }

    public void OnBack()
    {
        if (UIController.Instance.HistoryLength > 0)
            UIController.Instance.PopMenu();
    }

    /// <summary>
    /// Shows or hides the current menu's filter popup.
    /// </summary>
    public void OnFilter()
    {
        FilterPopup popup = UIController.Instance.CurrentMenu.GetComponentInChildren<FilterPopup>(true);
        if (popup != null)
            popup.gameObject.SetActive(!popup.gameObject.activeSelf);
    }

    /// <summary>
    /// Switches to the other game, remembers it for the next start and shows its monster list.
    /// </summary>
    public void SwitchGame()
    {
        UIController ui = UIController.Instance;
        ui.CurrentContext = ui.CurrentContext == ui.MSM1Context ? ui.MSM2Context : ui.MSM1Context;
        string game = ui.CurrentContext == ui.MSM1Context ? "msm1" : "msm2";
        MetricsManager.SelectedGame = game;
        SaveDataManager.Data.lastContext = game;
        SaveDataManager.Save();
        ui.PushMenu("MonsterListMenu", new Dictionary<string, object> { { "context", ui.CurrentContext } });
    }
}
