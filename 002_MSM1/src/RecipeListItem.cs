/*
 * Displays one crafting recipe as a list row: its duration, the input items with counts, the
 * producing structure's graphic and the output items. Init stores the recipe, context and
 * selection callback, sets the time label and activates the row. It then yields into LoadGfx, so
 * it must run as a coroutine for the graphics to load. LoadGfx creates one RecipeListItemImage per
 * requirement and reward id and resolves each sprite through LoadSprite. Clicks either report the
 * recipe id to the callback or open the structure's info menu.
 */
using DLC;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityCommon;
using UnityCommon.Singleton;

public class RecipeListItem : MonoBehaviour {
    public Transform requirements = null;
    public Transform rewards = null;
    public Image structureGraphic = null;
    public Image bg = null;
    public Image inputImg = null;
    public Image outputImg = null;
    public Text requirementsText = null;
    public Text timeText = null;
    public RecipeListItemImage itemPrefab = null;

    private RecipeData recipeData = null;
    private IGameContext context = null;

    // args
    private Action<int> onItemSelected = null;

    /// <summary>
    /// These accessors read recipeData, so they must be called after Init has assigned it.
    /// </summary>
    public int getRecipeId() {
        return recipeData.id;
    }

    public int getProduct() {
        return recipeData.product;
    }
    public bool ignore()
    {
        return recipeData.ignore;
    }

    public IEnumerator Init(RecipeData recipeData, IGameContext context, Action<int> onItemSelected) {
        this.recipeData = recipeData;
        this.context = context;
        this.onItemSelected = onItemSelected;

        if (recipeData.time > 0) {
            // Splits the seconds into h:m:s without wrapping the hours: 3725 gives "01:02:05" and
            // 90000 gives "25:00:00". D2 pads each part to at least two digits.
            int seconds = recipeData.time % 60;
            int minutes = (recipeData.time / 60) % 60;
            int hours = (recipeData.time / 3600);
            timeText.text = string.Format("{0}:{1}:{2}", hours.ToString("D2"), minutes.ToString("D2"), seconds.ToString("D2"));
        }
        else {
            // A time of zero or less hides the label instead of showing 00:00:00.
            timeText.gameObject.SetActive(false);
        }

        this.gameObject.SetActive(true);
        
        yield return LoadGfx();
    }

    public void update(int speedBoost) {
        // speedBoost is a percentage: 100 keeps the base time, 200 halves it, and 0 throws
        // DivideByZeroException. For time 3600 and boost 150, 360000 / 150 = 2400 seconds, shown
        // as "00:40:00". Integer division drops any remainder.
        int adjustedTime = (100* recipeData.time) / speedBoost;
        int seconds = adjustedTime % 60;
        int minutes = (adjustedTime / 60) % 60;
        int hours = (adjustedTime / 3600);
        timeText.text = string.Format("{0}:{1}:{2}", hours.ToString("D2"), minutes.ToString("D2"), seconds.ToString("D2"));
    }
    
    public void onClick() {
        if(onItemSelected != null) {
            onItemSelected(recipeData.id);
        }
    }
    
    private IEnumerator LoadGfx() {
        // Makes the structure graphic fully transparent at once, with zero duration and ignoring
        // time scale.
        structureGraphic.CrossFadeAlpha(0f, 0f, true);
        
        // Waits one frame before building the child images.
        yield return null;

        if (recipeData.requirements.Count > 0) {
            foreach (int reqId in recipeData.requirements) {
                RecipeListItemImage item = GameObject.Instantiate(itemPrefab);
                item.transform.SetParent(requirements, false);
                item.Init(context.Data.GetItem(reqId), context);
                

                Text reqText = item.GetComponentInChildren<Text>();
                if (reqText != null)
                {
                    // Counts line up with the ids by position. IndexOf returns the first match, so
                    // with requirements [5, 5] and counts [2, 3] both icons show 2.
                    int itemIndex = recipeData.requirements.IndexOf(reqId);
                    if (itemIndex != -1)
                    {
                        int itemCount = recipeData.requirementCounts[itemIndex];
                        reqText.text = itemCount.ToString();
                        // A count of 0 hides the number, leaving just the icon.
                        reqText.gameObject.SetActive(itemCount > 0);
                    }
                    else
                    {
                        reqText.gameObject.SetActive(false);

                    }
                }

                // GetComponentInChildren also checks the item's own GameObject, so the first Image
                // found may be on its root.
                Image img = item.GetComponentInChildren<Image>();

                if (img != null)
                {
                    SpriteRef spriteRef = LoadSprite(reqId);

                    if (spriteRef != null)
                    {
                        Helpers.LoadRef(img, spriteRef, UIController.Instance);
                    }
                }
                else
                {
                    Debug.LogErrorFormat("RecipeListItem image is null");
                }
            }
        }
        else {
            // With no requirements, the input image, the requirement container and its label are
            // all hidden. The rewards branch below has no such else, so an empty reward list hides
            // nothing.
            inputImg.gameObject.SetActive(false);
            requirements.gameObject.SetActive(false);
            requirementsText.gameObject.SetActive(false);
        }

        StructureData structureData = context.Data.GetStructure(recipeData.structureId);
        if (structureData != null && structureData.graphic != null) {
            Helpers.LoadRef(structureGraphic, context.Data.GetStructure(recipeData.structureId).graphic,
                UIController.Instance);
        }

        // Rewards mirror the requirement handling and read their counts from rewardCounts by first
        // index.
        if (recipeData.rewards.Count > 0) {
            
            foreach (int rewardId in recipeData.rewards) {
                RecipeListItemImage item = GameObject.Instantiate(itemPrefab);
                item.transform.SetParent(rewards, false);
                item.Init(context.Data.GetItem(rewardId), context);

                Text rewardText = item.GetComponentInChildren<Text>();

                if (rewardText != null)
                {
                    int itemIndex = recipeData.rewards.IndexOf(rewardId);
                    if (itemIndex != -1)
                    {
                        int itemCount = recipeData.rewardCounts[itemIndex];
                        rewardText.text = itemCount.ToString();

                        rewardText.gameObject.SetActive(itemCount > 0);
                    }
                    else
                    {
                        rewardText.gameObject.SetActive(false);
                    }
                }

                Image img = item.GetComponentInChildren<Image>();

                if (img != null)
                {
                    SpriteRef spriteRef = LoadSprite(rewardId);

                    if (spriteRef != null)
                    {
                        Helpers.LoadRef(img, spriteRef, UIController.Instance);
                    }
                }
                else
                {
                    Debug.LogErrorFormat("RecipeListItem image is null");
                }
                
            }
        }

        yield return null;
    }

    public void onStructureClicked() {
        // Opens the structure's info on tab 1 unless that menu is already current, so clicking
        // from inside StructureInfoMenu does not stack a second copy.
        if (!UIController.Instance.CurrentMenu.createInfo.name.Equals("StructureInfoMenu")) {
            UIController.Instance.PushMenu("StructureInfoMenu", new Dictionary<string, object> {
                { "structure", context.Data.GetStructure(recipeData.structureId) },
                { "context", context },
                { "tab_id", 1 }
            });
        }
    }

    /// <summary>
    /// Looks the id up as an item, then a monster, then a structure, then a decoration. The first
    /// table that knows the id decides, so a found entity without a graphic returns null without
    /// trying later tables. Unknown ids are logged and also give null, and callers then leave the
    /// image unchanged.
    /// </summary>
    private SpriteRef LoadSprite(int entityId) {
        ItemData item = context.Data.GetItem(entityId);

        if (item != null) {
            if (item.graphic != null) {
                return item.graphic;
            }
            else {
                UnityEngine.Debug.LogFormat("graphic for item ({0}) is null", item.name);
                return null;
            }
        }

        MonsterData monster = context.Data.GetMonster(entityId);

        if (monster != null) {
            if (monster.portrait != null) {
                return monster.portrait;
            }
            else {
                Debug.LogFormat("Monster {0} has no portrait!", monster.monsterName);
                return null;
            }
        }

        StructureData structure = context.Data.GetStructure(entityId);

        if(structure == null) {
            structure = context.Data.GetDecoration(entityId);
        }
        
        if (structure != null) {
            if (structure.graphic != null) {
                return structure.graphic;
            }
            else {
                Debug.LogErrorFormat("graphic for structure/decoration ({0}) is null", structure.structureName);
                return null;
            }
        }

        Debug.LogFormat("Could not find entity: {0}", entityId);
        return null;
    }
}
