/*
 * Fills a detail panel for one structure. Init shows the localized name, then either a
 * level-specific vault animation, a level-specific or default picture, or no picture area at all,
 * and finally calls addInfoItems to build label/value rows. addInfoItems picks rows by context:
 * the MSM1 context reads cost, sell and build-time fields and structure types, while any other
 * context relies on name markers and recipes. Every row passes through the AddInfoItem overloads,
 * which instantiate the prefab under infoItemsRoot and set showSidePanel; Init reads that flag
 * afterwards to show or hide the side container. The update overloads clear existing rows before
 * re-running Init, since Init alone only appends.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using UnityCommon;
using DLC;

public class StructureInfoPanel: MenuPanel {

    public Text structureName;
    public GameObject graphicPanel;
    public Image graphic;
    public RawImage animTarget;

    /// <summary>
    /// Icons chosen per currency in AddInfoItem; which coin icon is used depends on UIController's
    /// current context, not on the context passed to Init.
    /// </summary>
    public Sprite msm1CoinIcon;
    public Sprite msm2CoinIcon;
    public Sprite diamondIcon;
    public Sprite xpIcon;
    public Sprite etherealIcon;
    public Sprite starpowerIcon;

    /// <summary>
    /// Parent of the generated rows; when null, AddInfoItem creates nothing and Init skips the side
    /// container toggle.
    /// </summary>
    public Transform infoItemsRoot;
    public MonsterInfoItem infoItemPrefab;

    private List<MonsterInfoItem> infoItems;
    private IGameContext context;
    /// <summary>
    /// Set false at the start of Init and true by any AddInfoItem call that actually creates a row,
    /// then read once after addInfoItems to decide panel visibility.
    /// </summary>
    private bool showSidePanel;
    /// <summary>
    /// Handed to SetMSM2Anim as its callback; fades animTarget from the zero alpha set in Init up
    /// to full over 0.5 seconds of scaled time.
    /// </summary>
    private void FadeInAnimTarget()
    {
        if (animTarget != null)
        {
            animTarget.CrossFadeAlpha(1f, 0.5f, false);
        }
    }
    /// <summary>
    /// structureName, animTarget, UIController.Instance and its first anim controller are used
    /// without null checks, so they must exist. Existing rows are not removed here, so a fresh list
    /// needs the update overloads.
    /// </summary>
    public void Init(StructureData data, IGameContext context)
    {
        this.context = context;
        // Reset before addInfoItems so the panel visibility reflects only rows created for this
        // structure.
        showSidePanel = false;
        

        structureName.text = context.GetLocalizedText(data.structureName);
        // A zero duration makes the animation target invisible at once, so no stale frame shows
        // before FadeInAnimTarget runs.
        animTarget.CrossFadeAlpha(0f, 0f, true);
        // A previous structure may have hidden the picture or shown a vault animation instead.
        if (graphicPanel != null)
        {
            graphicPanel.SetActive(true);
        }
        if (graphic != null)
        {
            graphic.gameObject.SetActive(true);
        }
        // Turned off for every structure; only the vault branch below turns it back on.
        UIController.Instance.animControllers[0].gameObject.SetActive(false);
        // Vaults are recognised by the name key, not structureType. Level n plays msm2_anims[n -
        // 1]; if that slot is out of range or null, the static graphic object stays active and no
        // picture is loaded.
        if (data.structureName.Contains("VAULT"))
        {
            Debug.Log("Structure is vault!");
            if (data.msm2_anims != null && data.msm2_anims.Length > 0)
            {
                Debug.Log("msm2_anims not null & length > 0!");
                int index = 0;
                if (data.level - 1 < data.msm2_anims.Length && data.level - 1 >= 0)
                {
                    Debug.Log("level not out of bounds");
                    if (data.msm2_anims[data.level - 1] != null)
                    {
                        Debug.Log("there is a non-null animation!");
                        index = data.level - 1;
                        this.graphic.gameObject.SetActive(false);
                        UIController.Instance.animControllers[0].gameObject.SetActive(true);
                        UIController.Instance.animControllers[0].SetMSM2Anim(data.msm2_anims[index], FadeInAnimTarget);
                    }
                }

            }
        }
        else
        {
            // Uses msm2_graphics[level - 1], falling back to slot 0 when that slot is out of range
            // or null; for example, level 3 with only two graphics uses slot 0.
            if (data.msm2_graphics != null && data.msm2_graphics.Length > 0)
            {
                int index = 0;
                if (
                    data.level - 1 < data.msm2_graphics.Length
                    && data.level - 1 >= 0
                    && data.msm2_graphics[data.level - 1] != null
                   )
                {
                    index = data.level - 1;
                }
                //we have graphics to load!
                Debug.LogFormat("Index: {0}", index.ToString());
                // If the chosen slot is still null (the fallback slot 0 is empty too) or there is
                // no Image, the whole picture panel is hidden.
                if (graphic != null && data.msm2_graphics[index] != null)
                {
                    Helpers.LoadRef(graphic, data.msm2_graphics[index], UIController.Instance.CurrentMenu);
                }
                else
                {
                    if (graphicPanel != null)
                    {
                        graphicPanel.SetActive(false);
                    }
                }
            }
            else if (graphic != null && data.graphic != null)

            {
                Helpers.LoadRef(graphic, data.graphic, UIController.Instance.CurrentMenu);
            }
            else
            {
                if (graphicPanel != null)
                {
                    graphicPanel.SetActive(false);
                }
            }

        }
            

        // Rows must be built before the visibility check, because AddInfoItem is what sets
        // showSidePanel.
        addInfoItems(data);
        if (!showSidePanel)
        {
            if(infoItemsRoot != null)
            {
                // The parent of infoItemsRoot is toggled, so the whole side container disappears
                // when no row was made.
                infoItemsRoot.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            if (infoItemsRoot != null)
            {
                infoItemsRoot.parent.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Rows appear in the order added: availability, context-specific costs, sell values, XP, then
    /// level or capacity details. The MSM1 context is detected by comparing this.context with
    /// UIController's MSM1Context; every other context takes the name-based branches.
    /// </summary>
    public void addInfoItems(StructureData data)
    {
        // A level of 0 or less means no availability row. Obstacles get this row only in the MSM2
        // context, and the trailing spaces pad the label.
        if (data.level_available > 0)
        {
            if (!(data.structureType.Equals("obstacle")) || this.context == UIController.Instance.MSM2Context)
            {
	            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_AVAILABILITY") + "   ",
	                        string.Format("{0} {1}", SOLVEDEXLocalization.Instance.getString("LABEL_LEVEL"), data.level_available)
                            );
            }

        }

        if (this.context == UIController.Instance.MSM1Context)
        {
            // MSM1 obstacles show their removal cost in ethereal currency when cost_coins is 0,
            // otherwise in coins.
            if (data.structureType.Equals("obstacle"))
            {
                if (data.cost_coins == 0)
                {
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_REMOVAL_COST"), data.cost_eth_currency.ToString(), UIController.currencyType.ETHEREAL);
                }
                else
                {
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_REMOVAL_COST"), data.cost_coins.ToString(), UIController.currencyType.COINS);
                }

                // The diamond cost and the sell prices come from the MSM1 game context, looked up
                // by obstacle id, rather than from StructureData.
                int diamondCost = ((MSM1.GameContext)this.context).GetDiamondCostForObstacle(data.id);
                AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), diamondCost.ToString(), UIController.currencyType.DIAMONDS);

                int coinCost = ((MSM1.GameContext)this.context).GetSellPriceCoinsForObstacle(data.id);
                int ethCost = ((MSM1.GameContext)this.context).GetSellPriceEthForObstacle(data.id);

                // Sell shows three quarters of the ethereal price when the coin price is 0,
                // otherwise of the coin price, truncated: a coin price of 250 gives 187.
                if (coinCost == 0)
                {
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL"), ((int)(ethCost * .75)).ToString(), UIController.currencyType.ETHEREAL);
                }
                else
                {
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL"), ((int)(coinCost * .75)).ToString(), UIController.currencyType.COINS);
                }

                // build_time is split into hours, minutes and seconds, and hours do not wrap at
                // 24: 3725 gives 01:02:05 and 90000 gives 25:00:00.
                int secs = data.build_time % 60;
                int mins = (data.build_time / 60) % 60;
                int hours = (data.build_time / 3600);
                string timeString = string.Format("{0}:{1}:{2}", hours.ToString("D2"), mins.ToString("D2"), secs.ToString("D2"));
                AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_REMOVAL_TIME"), timeString);
            }
            else
            {
                // For non-obstacle MSM1 structures a diamond price wins over starpower, and either
                // one suppresses the coin and ethereal rows.
                if (data.cost_diamonds > 0)
                {
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_diamonds.ToString(), UIController.currencyType.DIAMONDS);
                }
                else if (data.cost_starpower > 0)
                {
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_starpower.ToString(), UIController.currencyType.STARPOWER);
                }
                else
                {
                    if (data.cost_coins > 0)
                    {
                        AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_coins.ToString(), UIController.currencyType.COINS);
                    }
                    // Bakeries never show an ethereal cost, and castles show it only above 5. The
                    // label is blank when a coin cost row was just added, so the ethereal figure
                    // reads as a second line of the same cost.
                    if (data.cost_eth_currency > 0 && !data.structureType.Equals("bakery"))
                    {
                        if (data.structureType.Equals("castle"))
                        {
                            if (data.cost_eth_currency > 5)
                            {
                                AddInfoItem(data.cost_coins > 0 ? string.Empty : SOLVEDEXLocalization.Instance.getString("LABEL_COST"),
                                            data.cost_eth_currency.ToString(),
                                            UIController.currencyType.ETHEREAL
                                           );
                            }
                        }
                        else
                        {
                            AddInfoItem(data.cost_coins > 0 ? string.Empty : SOLVEDEXLocalization.Instance.getString("LABEL_COST"),
                                        data.cost_eth_currency.ToString(),
                                        UIController.currencyType.ETHEREAL
                            );
                        }

                    }
                }

                if (data.structureType.Equals("bakery") && data.upgradesTo != 0)
                {
                    var nextBakery = context.Data.GetStructure(data.upgradesTo);
                    // Upgrade cost is the next bakery's coin cost minus three quarters of this
                    // one's, truncated toward zero: 2000 and 1000 give 1250.
                    int upgrade_cost = (int)(nextBakery.cost_coins - data.cost_coins * .75);
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_UPGRADE"), upgrade_cost.ToString(),UIController.currencyType.COINS);
                    
                }

                // Mines with a further level always show the fixed value 20 in diamonds.
                if (data.structureType.Equals("mine") && data.upgradesTo != 0)
                {
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_UPGRADE"), "20", UIController.currencyType.DIAMONDS);

                }
            }
        }
        else if (data.structureName.Contains("OBSTACLE"))
        {
            var r = context.Data.GetRecipe(data.recipes[0]);
            int removal_cost = r.requirementCounts[0];
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_REMOVAL_COST"), removal_cost.ToString(), UIController.currencyType.COINS);
            int xp = context.Data.GetRecipe(data.recipes[0]).rewardCounts[1];
            // Integer arithmetic truncates, so a raw value of 3 becomes 24 / 5 = 4.
            xp = (xp * 8) / 5;  /* so that it equals 8 when clearing lvl2 and xp = 5 */
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_XP"), xp.ToString(), UIController.currencyType.XP);
        }
        else
        {


            // Above level 1, only castles, hotels and vaults list upgrade materials from recipes;
            // other types at those levels get no cost row. At level 1 or below, a coin cost is
            // shown if positive, else a diamond cost.
            if (data.level > 1)
            {

                Debug.Log("Structure upgrade cost ????");
                switch (data.structureType)
                {
                    /* let's get the upgrade materials where available first. */
                    case "castle":
                    case "hotel":
                    case "vault":
                        {
                            Debug.Log("Looking at recipes to find the upgrade");
                            Debug.LogFormat("checking {0} recipes", data.recipes.Count.ToString());
                            // A recipe qualifies only if its rewards contain id 547 and the
                            // matching reward count equals the current level; every qualifying
                            // recipe adds its own rows.
                            foreach (int recipeId in data.recipes)
                            {
                                var r = context.Data.GetRecipe(recipeId);

                                if (r == null)
                                {
                                    Debug.Log("null recipe!");
                                    continue;
                                }
                                Debug.LogFormat("Checking recipe {0}", r.id.ToString());
                                if (r.rewards == null)
                                {
                                    Debug.Log("rewards are null!");
                                    continue;
                                }
                                int rewardIndex = r.rewards.IndexOf(547);
                                if (rewardIndex == -1)
                                {
                                    Debug.Log("Couldn't find id 547");
                                    continue;
                                }
                                if (r.rewardCounts[rewardIndex] != data.level)
                                {
                                    continue;
                                }
                                // Requirements are listed only when both lists are non-empty and
                                // the same length. Each requirement gets one row with its item
                                // graphic as the icon, and only the first row carries the cost
                                // label.
                                if (r.requirements.Count > 0 && r.requirements.Count == r.requirementCounts.Count)
                                {
                                    for (int i = 0; i < r.requirements.Count; i++)
                                    {
                                        int reqId = r.requirements[i];
                                        SpriteRef reqGraphic = context.Data.GetItem(reqId).graphic;
                                        int reqCost = r.requirementCounts[i];
                                        AddInfoItem(reqGraphic,
                                                    (i == 0 ? SOLVEDEXLocalization.Instance.getString("LABEL_COST") : string.Empty),
                                                    reqCost.ToString()
                                                   );
                                    }

                                }

                            }
                            break;
                        }
                    default:
                        {
                            Debug.Log("structure is not castle, hotel, or vault.");
                            break;
                        }
                }
                

            }
            else if (data.cost_coins > 0)
            {
                AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_coins.ToString(), UIController.currencyType.COINS);
            }
            else if (data.cost_diamonds > 0)
            {
                AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_diamonds.ToString(), UIController.currencyType.DIAMONDS);
            }
        }

        // Sell rows are skipped for every structure whose type is obstacle, in any context.
        if (!data.structureType.Equals("obstacle"))
        {

            if (this.context == UIController.Instance.MSM1Context)
            {
                // MSM1 sells at three quarters of cost_coins, floored, so 150 gives 112. Castles
                // and happiness trees get no coin sell row.
                if (data.cost_coins > 0 
                && !data.structureType.Equals("castle")
                && !data.structureType.Equals("happiness_tree"))
                {
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL"), ((int)Mathf.Floor(data.cost_coins * .75f)).ToString(), UIController.currencyType.COINS);
                }
            }
            else
            {
                // Other contexts show sell_price directly, floored, and skip names containing
                // OBSTACLE.
                if (data.sell_price > 0 && !data.structureName.Contains("OBSTACLE"))
                {
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL"), ((int)Mathf.Floor(data.sell_price)).ToString(), UIController.currencyType.COINS);
                }
            }


            // Ethereal sell is also three quarters, floored. Its label is blank when the coin
            // figure checked for that context is positive, so it reads as a continuation of the
            // coin sell row.
            if (data.cost_eth_currency > 0 
            && !data.structureType.Equals("castle")
            && !data.structureType.Equals("happiness_tree")
            && !data.structureType.Equals("bakery"))
            {
                AddInfoItem((this.context == UIController.Instance.MSM1Context ? data.cost_coins : data.sell_price) > 0 ? string.Empty : SOLVEDEXLocalization.Instance.getString("LABEL_SELL"),
                            ((int)Mathf.Floor(data.cost_eth_currency * .75f)).ToString(),
                            UIController.currencyType.ETHEREAL
                           );
            }
        }

        if (data.xp > 0)
        {
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_XP"), data.xp.ToString(), UIController.currencyType.XP);
        }

        // Upgradable structures show one value from their XP table for the current level: beds for
        // castle or hotel names, slots for vault names, and a speedup otherwise.
        if (data.isUpgradable == 1)
        {
            Debug.Log("Structure is upgradable!");
            XPTableData xpTable = context.Data.GetXPTable(data.xpTable);

            if (xpTable != null)
            {
                Debug.LogFormat("        XPTable is {0}", xpTable.name);
                if (data.structureName.Contains("CASTLE") || data.structureName.Contains("HOTEL"))
                {
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_LEVEL") + " " + data.level.ToString(),
                                ((int)context.TableValueAsDouble(xpTable, data.level)).ToString() + " " + SOLVEDEXLocalization.Instance.getString("LABEL_BEDS"));
                }
                else if (data.structureName.Contains("VAULT"))
                {
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_LEVEL") + " " + data.level.ToString(),
                                ((int)context.TableValueAsDouble(xpTable, data.level)).ToString() + " " + SOLVEDEXLocalization.Instance.getString("LABEL_SLOTS"));
                }
                else
                {
                    // The percent is reported relative to 100, so a table value of 125 shows 25
                    // with the speedup label, and 100 or less shows nothing.
                    int speedup = context.TableValueAsPercent(xpTable, data.level) - 100;
                    if (speedup > 0)
                    {
                        AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_LEVEL") + " " + data.level.ToString(),
                                    speedup.ToString() + SOLVEDEXLocalization.Instance.getString("LABEL_SPEEDUP"));
                    }
                }
            }


        }
        else
        {
            // Non-upgradable structures show a fixed capacity instead: beds (unlimited for names
            // containing CRYSTAL), mine output, or warehouse capacity.
            if(data.structureType.Equals("castle") || data.structureType.Equals("hotel"))
            {
                string beds = data.structureName.Contains("CRYSTAL") ? SOLVEDEXLocalization.Instance.getString("LABEL_UNLIMITED") : data.beds.ToString();

                AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_BEDS") + ": ", beds);
            }
            else if (data.structureType.Equals("mine"))
            {
                if(data.mineExtraInfo != null)
                {
                    // The mine time is divided by 60 with integer division before the hours label,
                    // so 480 shows as 8 and 90 as 1.
                    string text = data.mineExtraInfo.diamonds.ToString() + " / " + (data.mineExtraInfo.time / 60).ToString() + " " + SOLVEDEXLocalization.Instance.getString("LABEL_HOURS");
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_MINE_INFO") + ": ", text, UIController.currencyType.DIAMONDS);
                }

            }
            else if (data.structureType.Equals("warehouse"))
            {
                AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_CAPACITY") + ": ", data.warehouseCapacity.ToString());

            }
        }
    }

    /// <summary>
    /// Destroys every existing row under infoItemsRoot, then rebuilds the panel through Init.
    /// Unity's Destroy takes effect at the end of the frame, so the old rows are still children
    /// until then.
    /// </summary>
    public void update(StructureData data, IGameContext context)
    {
        Debug.Log("Calling MSM1 update!");

        // We don't need to try to remove items if there is nothing there
        if (infoItemsRoot != null)
        {
            // Remove all the items
            foreach (MonsterInfoItem infoItem in infoItemsRoot.GetComponentsInChildren<MonsterInfoItem>())
            {
                GameObject.Destroy(infoItem.gameObject);
            }
        }
        Init(data, context);
    }

    /// <summary>
    /// Works like the other overload, but first writes the level to view into data.level, which
    /// Init and addInfoItems read for graphic slots, recipe matching and table lookups.
    /// </summary>
    public void update(StructureData data, int level, IGameContext context)
    {
        Debug.Log("Calling MSM2 update!");
        // Set the level of the structure temporarily to figure out what level we want to view currently
        data.level = level;

        // We don't need to try to remove items if there is nothing there
        if (infoItemsRoot != null)
        {
            // Remove all the items
            foreach (MonsterInfoItem infoItem in infoItemsRoot.GetComponentsInChildren<MonsterInfoItem>())
            {
                GameObject.Destroy(infoItem.gameObject);
            }
        }
        Init(data, context);
    }



    /// <summary>
    /// Rows without a currency get no icon.
    /// </summary>
    private void AddInfoItem(string key, string val)
    {
        AddInfoItem(key, val, UIController.currencyType.NONE);
    }

    /// <summary>
    /// Maps a currency to its icon sprite. Coin rows use the MSM1 icon only while UIController's
    /// current context is MSM1, and a currency not listed here adds no row at all.
    /// </summary>
    private void AddInfoItem(string key, string val, UIController.currencyType currency)
    {

        switch (currency)
        {
            case UIController.currencyType.NONE:
                AddInfoItem(key, val, null);
                break;
            case UIController.currencyType.COINS:
                if (UIController.Instance.CurrentContext == UIController.Instance.MSM1Context)
                {
                    AddInfoItem(key, val, msm1CoinIcon);
                }
                else
                {
                    AddInfoItem(key, val, msm2CoinIcon);
                }
                break;
            case UIController.currencyType.DIAMONDS:
                AddInfoItem(key, val, diamondIcon);
                break;
            case UIController.currencyType.XP:
                AddInfoItem(key, val, xpIcon);
                break;
            case UIController.currencyType.ETHEREAL:
                AddInfoItem(key, val, etherealIcon);
                break;
            case UIController.currencyType.STARPOWER:
                AddInfoItem(key, val, starpowerIcon);
                break;
            default:
                break;

        }



    }
    /// <summary>
    /// Returns without a row when infoItemsRoot is null; otherwise it sets showSidePanel and
    /// creates one row. A null sprite destroys the row's currency icon object, so only the text
    /// remains.
    /// </summary>
    private void AddInfoItem(string key, string val, Sprite spriteToUse)
    {
        if (infoItemsRoot == null)
        {
            return;
        }
        showSidePanel = true;
        MonsterInfoItem infoItem = Instantiate(infoItemPrefab);
        infoItem.ItemName.text = key;
        infoItem.ItemValue.text = val;
        if (spriteToUse == null)
        {
            Destroy(infoItem.Currency.gameObject);
        }
        else
        {
            infoItem.Currency.sprite = spriteToUse;
        }



        // Because of the latest update to the UI library, this needs to take in worldPostionStays
        // We just need it so the instantiation doesn't mess with the transforms
        infoItem.transform.SetParent(infoItemsRoot, false);
    }

    /// <summary>
    /// Same as the Sprite overload, except the icon is a SpriteRef loaded into the row's Currency
    /// image through Helpers.LoadRef with the current menu.
    /// </summary>
    private void AddInfoItem(SpriteRef spriteToUse, string key, string val)
    {
        if (infoItemsRoot == null)
        {
            return;
        }
        showSidePanel = true;
        MonsterInfoItem infoItem = Instantiate(infoItemPrefab);
        infoItem.ItemName.text = key;
        infoItem.ItemValue.text = val;
        if (spriteToUse == null)
        {
            Destroy(infoItem.Currency.gameObject);
        }
        else
        {
            Helpers.LoadRef(infoItem.Currency, spriteToUse, UIController.Instance.CurrentMenu);
        }



        // Because of the latest update to the UI library, this needs to take in worldPostionStays
        // We just need it so the instantiation doesn't mess with the transforms
        infoItem.transform.SetParent(infoItemsRoot, false);
    }



    /// <summary>
    /// Hides every row whose label contains the localized string for key. This is a substring
    /// match, so one key can hide more than one row. infoItemsRoot must be set.
    /// </summary>
    public void DeactivateInfoItem(string key)

    {
        foreach (var infoItem in infoItemsRoot.gameObject.GetComponentsInChildren<MonsterInfoItem>())
        {
            if (infoItem.ItemName.text.Contains(SOLVEDEXLocalization.Instance.getString(key)))
            {
                infoItem.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Counterpart of DeactivateInfoItem, using the same substring match on labels.
    /// </summary>
    public void ActivateInfoItem(string key)

    {
        foreach (var infoItem in infoItemsRoot.gameObject.GetComponentsInChildren<MonsterInfoItem>())
        {
            if (infoItem.ItemName.text.Contains(SOLVEDEXLocalization.Instance.getString(key)))
            {
                infoItem.gameObject.SetActive(true);
            }
        }
    }

}
