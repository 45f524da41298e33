/*
 * Drives one row of a monster list. Init fills the name, restores the saved favourite and
 * collected flags, and sets an island subtitle for MSM1 monsters. It then yields to LoadGfx, which
 * loads the portrait, the egg and one gene icon per gene. The flags are stored in PlayerPrefs
 * under keys built from the monster name and id, and the toggle handlers write them back to both
 * the MonsterData and this component. A click reports the monster id through the callback given to
 * Init.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DLC;
using UnityCommon;

public class MonsterListItem : MonoBehaviour
{
    public Image portrait, egg;
    public Text monsterName, subTitle;
    public Transform genes;
    public Image bg;
    public Toggle favouriteToggle, collectedToggle;
    /// <summary>
    /// These mirror the flags held on monsterData, and both copies are updated together on load and
    /// in the toggle handlers.
    /// </summary>
    public bool isFavourite, isCollected;
    public GameObject genePrefab;
    public MonsterData monsterData;

    private IGameContext context;
    private System.Action<int> onItemSelected;
    /// <summary>
    /// Stops a second Init on the same item from reloading the flags from PlayerPrefs over the
    /// current toggle state.
    /// </summary>
    private bool isLoaded;

    public int getMonsterId(){
        return monsterData.id;
    }

    /// <summary>
    /// Runs as a coroutine, and yielding LoadGfx makes a caller that yields on Init wait for the
    /// graphics step. The item is made active before the graphics load.
    /// </summary>
    public IEnumerator Init(MonsterData monsterData, IGameContext context, System.Action<int> onItemSelected) {
        this.monsterData = monsterData;
        this.context = context;
        this.onItemSelected = onItemSelected;

        monsterName.text = context.GetLocalizedText(monsterData.monsterName);
        LoadToggles();
        if (subTitle != null && context is MSM1.GameContext) {
            MSM1.GameContext msm1Context = (MSM1.GameContext)context;
            // For "F" or "O" gene monsters, the subtitle names the first island from
            // GetIslandsForMonster, and others use the first unique teleport island. An empty list
            // or a missing island leaves the subtitle unchanged.
            if (monsterData.genes.Contains("F") || monsterData.genes.Contains("O")) {
                List<int> islands = msm1Context.GetIslandsForMonster(monsterData.id);
                if (islands.Count > 0) {
                    IslandData island = msm1Context.Data.GetIsland(islands[0]);
                    if (island != null) {
                        subTitle.text = "(" + msm1Context.GetLocalizedText(island.islandName) + ")";
                        subTitle.gameObject.SetActive(true);
                    }
                }
            } else {
                List<int> teleportIslands = msm1Context.GetUniqueTeleportIslands(monsterData.id);
                if (teleportIslands.Count > 0) {
                    IslandData island = msm1Context.Data.GetIsland(teleportIslands[0]);
                    if (island != null) {
                        subTitle.text = "(" + msm1Context.GetLocalizedText(island.islandName) + ")";
                        subTitle.gameObject.SetActive(true);
                    }
                }
            }
        }

        gameObject.SetActive(true);

        yield return LoadGfx();
    }

    private void LoadToggles(){
        if(!isLoaded){
            // The key joins name, id and suffix, so name "X" with id 12 reads "X12IsFavourite". A
            // missing key reads as 0 and so as false.
            monsterData.isFavourite = PlayerPrefs.GetInt(monsterData.monsterName+monsterData.id.ToString()+"IsFavourite") == 1;
            monsterData.isCollected = PlayerPrefs.GetInt(monsterData.monsterName+monsterData.id.ToString()+"IsCollected") == 1;
            isFavourite = monsterData.isFavourite;
            isCollected = monsterData.isCollected;
            favouriteToggle.isOn = monsterData.isFavourite;
            collectedToggle.isOn = monsterData.isCollected;
            isLoaded = true;
        }
    }

    public void onClick() {
        if (onItemSelected != null) {
            onItemSelected(monsterData.id);
        }
    }

    private IEnumerator LoadGfx() {
        // Both images are hidden at once before their sprites are loaded.
        portrait.CrossFadeAlpha(0, 0, true);
        egg.CrossFadeAlpha(0, 0, true);

        yield return null; // give it one frame to load up new strings

        if (monsterData.portrait != null)
        {
            Helpers.LoadRef(portrait, monsterData.portrait, UIController.Instance);
        }
        if(monsterData.spore == null){
            egg.gameObject.SetActive(false);
        } else {
            Helpers.LoadRef(egg, monsterData.spore, UIController.Instance);
        }

        // One icon is created for each gene entry, in list order, under the genes container.
        foreach (string geneId in monsterData.genes) {
            GameObject geneIcon = Instantiate(genePrefab);
            geneIcon.transform.SetParent(genes, false);

            Image geneImage = geneIcon.GetComponent<Image>();
            if (geneImage != null) {
                GeneData geneData = context.Data.GetGene(geneId);
                if (geneData.graphic != null)
                {
                    Helpers.LoadRef(geneImage, geneData.graphic, UIController.Instance);
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// Called from the favourite toggle. It copies the toggle state into monsterData and this
    /// component, then saves PlayerPrefs at once so the flag survives a restart.
    /// </summary>
    public void onFavourite(){
        monsterData.isFavourite = favouriteToggle.isOn;
        isFavourite = monsterData.isFavourite;
        PlayerPrefs.SetInt(monsterData.monsterName+monsterData.id.ToString()+"IsFavourite", isFavourite ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Works like onFavourite, but for the collected flag.
    /// </summary>
    public void onCollected(){
        monsterData.isCollected = collectedToggle.isOn;
        isCollected = monsterData.isCollected;
        PlayerPrefs.SetInt(monsterData.monsterName+monsterData.id.ToString()+"IsCollected", isCollected ? 1 : 0);
        PlayerPrefs.Save();
    }
}
