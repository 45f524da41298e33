/*
 * Tab bar. Start fills the tab labels from localization keys, and SelectMenu highlights one tab
 * image. Each Show handler pushes its menu with the current context, but only if the current
 * menu's name does not already start with that menu's name. This keeps repeated taps from stacking
 * duplicates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityCommon.Singleton;
using UnityCommon;

public class TabMenu : MonoBehaviour
{
    public Image[] menuTabs;
    public Text monsterText;
    public Text structureText;
    public Text islandText;
    public Text currencyText;
    public Text optionText;

    void Start()
    {
        monsterText.text = SOLVEDEXLocalization.Instance.getString("TAB_MONSTERS");
        structureText.text = SOLVEDEXLocalization.Instance.getString("TAB_STRUCTURES");
        islandText.text = SOLVEDEXLocalization.Instance.getString("TAB_ISLANDS");
        currencyText.text = SOLVEDEXLocalization.Instance.getString("TAB_MORE");
        optionText.text = SOLVEDEXLocalization.Instance.getString("TAB_OPTIONS");
    }

    public void SelectMenu(int id)
    {
        // An id of -1 leaves every colour unchanged. Any other id must index menuTabs: all tabs
        // turn black and the chosen one white.
        if (id != -1)
        {
            foreach (Image img in menuTabs)
            {
                img.color = Color.black;
            }
            menuTabs[id].color = Color.white;
        }
    }

    public void ShowMonsters()
    {
        // A prefix test, so a current menu whose name carries extra trailing text still counts as
        // the same menu.
        if (!UIController.Instance.CurrentMenu.name.StartsWith("MonsterListMenu"))
        {
            UIController.Instance.PushMenu("MonsterListMenu", new Dictionary<string, object>() {
                { "context", UIController.Instance.CurrentContext }
            });
        }
    }

    public void ShowIslands()
    {
        if (!UIController.Instance.CurrentMenu.name.StartsWith("IslandListMenu"))
        {
            UIController.Instance.PushMenu("IslandListMenu", new Dictionary<string, object> {
                { "context", UIController.Instance.CurrentContext }
            });
        }
    }

    public void ShowStructures()
    {
        // Picks the structures code that matches the current context: 0 for MSM1, 3 otherwise.
        int option = UIController.Instance.CurrentContext == UIController.Instance.MSM1Context  ? 
            StructureSelectionMenu.STRUCTURES_MSM1 :
            StructureSelectionMenu.STRUCTURES_MSM2;

        // The push is skipped only when both conditions hold. A StructureListMenu with a tabId
        // other than 1 still gets a fresh structures list pushed.
        if (! (UIController.Instance.CurrentMenu.tabId == 1 && 
               UIController.Instance.CurrentMenu.name.StartsWith("StructureListMenu")))
        {
            UIController.Instance.PushMenu("StructureListMenu", new Dictionary<string, object>() {
                { "context", UIController.Instance.CurrentContext },
                { "option", option }
            });
        }
    }

    public void ShowExtra()
    {
        if (!UIController.Instance.CurrentMenu.name.StartsWith("OptionsMenu"))
        {
            UIController.Instance.PushMenu("OptionsMenu", new Dictionary<string, object> {
                { "context", UIController.Instance.CurrentContext }
            });
        }
    }

    public void ShowMore()
    {
        // The More tab opens the category button menu, carrying the current context.
        if (!UIController.Instance.CurrentMenu.name.StartsWith("StructureSelectionMenu"))
        {
            UIController.Instance.PushMenu("StructureSelectionMenu", new Dictionary<string, object> {
                { "context", UIController.Instance.CurrentContext }
            });
        }
    }
}
