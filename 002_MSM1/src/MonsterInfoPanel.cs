/*
 * Fills a monster detail panel from one MonsterData record and the game context it came from. Init
 * first classifies the monster by class id and gene count in setType. It then loads the egg and
 * animation and appends labelled rows through AddInfoItem, each an instantiated MonsterInfoItem
 * placed under infoItemsRoot in the order it is added. Which cost and sell rows appear depends on
 * the class and gene grouping chosen earlier, so setType must run before those branches. The
 * context and linked monster id stored by Init are read later by OnLinkedMonsterButtonClicked to
 * open the same menu for the linked monster.
 */
using System;
using System.Collections.Generic;
using DLC;
using UnityEngine;
using UnityEngine.UI;
using UnityCommon;

public class MonsterInfoPanel : MenuPanel
{
    /// <summary>
    /// Coarse grouping that picks the cost and sell rows in Init. setType maps several class id
    /// strings onto one value, and UNKNOWN remains when no string matches.
    /// </summary>
    private enum monsterClass
    {
        NATURAL,
        ETHEREAL,
        SUPERNATURAL,
        RARE_SUPERNATURAL,
        SUPERETHEREAL,
        LEGENDARY,
        DIPSTER,
        SEASONAL,
        MSM2,
        UNKNOWN
    };

    /// <summary>
    /// Set from the length of the gene list: one gene gives SINGLE, more give MULTI, and an empty
    /// list leaves the previous value.
    /// </summary>
    private enum monsterGenes
    {
        SINGLE,
        MULTI,
        UNKNOWN
    };

    public Text monsterName;
    public GameObject eggPanel;
    public Image egg;

    public Sprite msm1CoinIcon;
    public Sprite msm2CoinIcon;
    public Sprite diamondIcon;
    public Sprite xpIcon;
    public Sprite shardIcon;
    public Sprite keyIcon;
    public Sprite starpowerIcon;
    public Sprite relicIcon;

    public Transform infoItemsRoot;
    public Button linkedMonsterButton;
    public MonsterInfoItem InfoItemPrefab;

    /// <summary>
    /// Both start as UNKNOWN and only setType changes them, so a monster whose class id matches no
    /// case skips every class-based cost branch in Init.
    /// </summary>
    private monsterClass monsterType = monsterClass.UNKNOWN;
    private monsterGenes monsterDNA = monsterGenes.UNKNOWN;
    /// <summary>
    /// Zero means there is no linked monster, and Init hides the button in that case.
    /// </summary>
    private int linkedMonsterId;

    /// <summary>
    /// Kept from Init so the linked-monster button can look up data in the same context and pass
    /// that context on.
    /// </summary>
    private IGameContext context;

    /// <summary>
    /// Faded to transparent at the start of Init and faded back in by FadeInAnimTarget once the
    /// animation controller calls it.
    /// </summary>
    public RawImage animTarget;

    public void Init(MonsterData data, IGameContext context)
    {
        this.context = context;

        // Must come before the animation and cost sections, because both read monsterType and
        // monsterDNA.
        setType(data);

        monsterName.text = context.GetLocalizedText(data.monsterName);
        // The egg shows only when a spore reference exists and the gene list holds neither "U" nor
        // "T". Otherwise the whole egg panel is hidden, not just the image.
        if(data.spore != null && !data.genes.Contains("U") && !data.genes.Contains("T")){
            Helpers.LoadRef(egg, data.spore, UIController.Instance.CurrentMenu);
        } else {
            eggPanel.SetActive(false);
        }
        UIController.Instance.animControllers[0].gameObject.SetActive(true);
        // A zero duration hides the image at once, so no old frame shows before the new animation
        // is ready.
        animTarget.CrossFadeAlpha(0, 0, true);
        if (context == UIController.Instance.MSM1Context)
        {
            if (data.msm1AnimObj != null)
            {
                // Dipsters start on the "Store" clip and every other MSM1 monster on "Idle".
                // FadeInAnimTarget is passed as the callback that reveals the image.
                UIController.Instance.animControllers[0].SetMSM1Anim(data.msm1AnimObj, FadeInAnimTarget, monsterType == monsterClass.DIPSTER ? "Store" : "Idle");
            }
            else
            {
                // With no MSM1 animation the controller is switched off and animTarget stays
                // transparent, since nothing calls FadeInAnimTarget.
                UIController.Instance.animControllers[0].gameObject.SetActive(false);
            }
        }
        else
        {
            // Outside MSM1 the baby animation is preferred, and the adult one is used only when no
            // baby animation is set.
            if (data.animation_baby == null)
            {
                UIController.Instance.animControllers[0].SetMSM2Anim(data.animation_adult, FadeInAnimTarget);
            }
            else
            {
                UIController.Instance.animControllers[0].SetMSM2Anim(data.animation_baby, FadeInAnimTarget);
            }

        }
        // The class row is skipped for an empty class id and for the plain "MSM2" id.
        if (!string.IsNullOrEmpty(data.classId) && !data.classId.Equals("MSM2"))
        {
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_CLASS") + "   ", context.GetLocalizedText(data.classId));
        }
        // A fill time of -1 from the context, or the monster with id 155, means no fill-time row.
        // TotalHours is fractional, so 5400 seconds shows as 1.5.
        if(data.id != 155 && context.GetFillTimeForWublin(data.id) != -1){
            TimeSpan timeSpan = TimeSpan.FromSeconds(context.GetFillTimeForWublin(data.id));
            string displayText = string.Format("{0} {1}", timeSpan.TotalHours, SOLVEDEXLocalization.Instance.getString("LABEL_HOURS"));
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_FILL_TIME") + "   ", displayText);
        }
        if(!data.genes.Contains("U") && !data.genes.Contains("T")){
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_BEDS") + ":   ", data.beds.ToString());
        }
        // A level of 0 is shown as level 1, and any other level is printed as it is.
        AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_AVAILABILITY") + "   ", string.Format("{0} {1}", SOLVEDEXLocalization.Instance.getString("LABEL_LEVEL"), data.level==0?"1":data.level.ToString()));
        // XP of 0 or 1 adds no row.
        if(data.xp > 1){
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_XP"), data.xp.ToString(), UIController.currencyType.XP);
        }
        if(context == UIController.Instance.MSM1Context){
            // Splits breed_time seconds into zero-padded fields, so 3725 gives 1 h, 2 min and 5 s
            // and shows "01:02:05". Hours do not wrap at 24, so 90000 seconds shows "25:00:00".
            int seconds = data.breed_time % 60;
            int minutes = (data.breed_time / 60) % 60;
            int hours = data.breed_time / 3600;
            string value = string.Format("{0}:{1}:{2}", hours.ToString("D2"), minutes.ToString("D2"), seconds.ToString("D2"));

            // The incubation row is added only in the MSM1 context, and is skipped for genes "U",
            // "T" and "Q" and for id 155.
            if(!(data.genes.Contains("U") || data.genes.Contains("T") || data.genes.Contains("Q") || data.id == 155)){
                AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_INCUBATION"), value);
            }
        }
        // The chain below picks one cost group by class and gene count. Only the first matching
        // branch runs, so a relic-gene monster reaches its branch only if its class matched none
        // of the earlier ones.
        if (monsterType == monsterClass.NATURAL && monsterDNA == monsterGenes.SINGLE)
        {
            // Common single-gene naturals show the diamond cost when it is non-zero, and the coin
            // cost otherwise.
            if(!data.isRare){
                if(data.cost_diamonds != 0){
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_diamonds.ToString(), UIController.currencyType.DIAMONDS);
                } else {
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_coins.ToString(), UIController.currencyType.COINS);
                }
            } else {
                AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_diamonds.ToString(), UIController.currencyType.DIAMONDS);
                // Rare single-gene naturals also get a starpower row unless island 8 is in the
                // list returned for this monster.
                if(!context.GetIslandsForMonster(data.id).Contains(8)){
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString(""), data.cost_starpower.ToString(), UIController.currencyType.STARPOWER);
                }
            }
            // Sell values are three quarters of the coin cost, cut toward zero: 1001 coins gives
            // 750.75 and shows 750.
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL"), ((int)(data.cost_coins*0.75)).ToString(), UIController.currencyType.COINS);
        }
        else if (monsterType == monsterClass.NATURAL && monsterDNA == monsterGenes.MULTI)
        {
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_diamonds.ToString(), UIController.currencyType.DIAMONDS);
            if(data.isRare){
                AddInfoItem("", data.cost_starpower.ToString(), UIController.currencyType.STARPOWER);
            }
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL"), ((int)(data.cost_coins*0.75)).ToString(), UIController.currencyType.COINS);
        }
        else if (monsterType == monsterClass.ETHEREAL && monsterDNA == monsterGenes.SINGLE)
        {
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_diamonds.ToString(), UIController.currencyType.DIAMONDS);
            // Single-gene ethereals get two sell rows, one in coins and one in shards, each at
            // three quarters of the matching cost.
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL"), ((int)(data.cost_coins*0.75)).ToString(), UIController.currencyType.COINS);
            AddInfoItem("", ((int)(data.cost_eth_currency*0.75)).ToString(), UIController.currencyType.ETHEREAL);
        }
        else if (monsterType == monsterClass.ETHEREAL && monsterDNA == monsterGenes.MULTI)
        {
           AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_diamonds.ToString(), UIController.currencyType.DIAMONDS);
           // Multi-gene ethereals sell for shards only.
           AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL"), ((int)(data.cost_eth_currency*0.75)).ToString(), UIController.currencyType.ETHEREAL);
        }
        else if (monsterType == monsterClass.SUPERNATURAL)
        {
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_coins.ToString(), UIController.currencyType.COINS);
            // A gene list containing "F" labels the plain coin sell price as boxed, and any other
            // list labels it as asleep. The value is the same either way.
            if (data.genes.Contains("F"))
            {
                AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL_BOXED"), ((int)(data.cost_coins*0.75)).ToString(), UIController.currencyType.COINS);
            }
            else
            {
                AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL_ASLEEP"), ((int)(data.cost_coins*0.75)).ToString(), UIController.currencyType.COINS);
            }
            // The awake sell price adds, for each required box monster, its coin cost times the
            // required count to the monster's own cost, then takes three quarters. Own cost 500
            // plus two monsters at 100 gives 700, which shows as 525.
            var boxReqs = context.GetBoxMonsterRequirements(data.id);
            int cost = data.cost_coins;
            foreach (int key in boxReqs.Keys)
            {
                // Dictionary keys are required monster ids and values are counts. Each id is
                // looked up once in context.Data.
                cost += context.Data.GetMonster(key).cost_coins * boxReqs[key];
            }

            cost = (int)(cost*0.75);
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL_AWAKE"), cost.ToString(), UIController.currencyType.COINS);
        }
        else if (monsterType == monsterClass.SUPERETHEREAL)
        {
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_eth_currency.ToString(), UIController.currencyType.ETHEREAL);
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL_BOXED"), ((int)(data.cost_eth_currency*0.75)).ToString(), UIController.currencyType.ETHEREAL);

            // The same awake-price sum as the supernatural case, but in ethereal currency.
            Dictionary<int, int> boxReqs = context.GetBoxMonsterRequirements(data.id);
            int cost = data.cost_eth_currency;
            foreach (int key in boxReqs.Keys)
            {
                cost += context.Data.GetMonster(key).cost_eth_currency * boxReqs[key];
            }

            cost = (int)(cost*0.75);
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL_AWAKE"), cost.ToString(), UIController.currencyType.ETHEREAL);
        }
        else if (monsterType == monsterClass.RARE_SUPERNATURAL)
        {
            // Rare supernaturals cost starpower to buy, but their sell prices are in coins, using
            // the same box-requirement sum.
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_starpower.ToString(), UIController.currencyType.STARPOWER);
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL_BOXED"), ((int)(data.cost_coins*0.75)).ToString(), UIController.currencyType.COINS);

            var boxReqs = context.GetBoxMonsterRequirements(data.id);
            int cost = data.cost_coins;
            foreach (int key in boxReqs.Keys)
            {
                cost += context.Data.GetMonster(key).cost_coins * boxReqs[key];
            }

            cost = (int)(cost*0.75);
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL_AWAKE"), cost.ToString(), UIController.currencyType.COINS);
        }
        else if (monsterType == monsterClass.DIPSTER)
        {
            // The cost header has an empty value and no icon. The five rows after it show key
            // counts one to five against the five island names.
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), "");
            AddInfoItem(context.GetLocalizedText("ISLAND_1"), "1", UIController.currencyType.KEYS);
            AddInfoItem(context.GetLocalizedText("ISLAND_2"), "2", UIController.currencyType.KEYS);
            AddInfoItem(context.GetLocalizedText("ISLAND_3"), "3", UIController.currencyType.KEYS);
            AddInfoItem(context.GetLocalizedText("ISLAND_4"), "4", UIController.currencyType.KEYS);
            AddInfoItem(context.GetLocalizedText("ISLAND_5"), "5", UIController.currencyType.KEYS);
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL"), ((int)(data.cost_coins*0.75)).ToString(), UIController.currencyType.COINS);
        }
        else if (monsterType == monsterClass.LEGENDARY)
        {
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_diamonds.ToString(), UIController.currencyType.DIAMONDS);
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL"), ((int)(data.cost_coins*0.75)).ToString(), UIController.currencyType.COINS);
        }
        else if (monsterType == monsterClass.SEASONAL)
        {
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_diamonds.ToString(), UIController.currencyType.DIAMONDS);
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL"), ((int)(data.cost_coins*0.75)).ToString(), UIController.currencyType.COINS);
        }
        else if (data.genes.Contains("O"))            // "O" is the relic gene.
        {
            // A fixed cost of 100 relics is shown instead of a value from the data.
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), "100", UIController.currencyType.RELICS);
        }
        else if (monsterType == monsterClass.MSM2)
        {
            // MSM2 monsters with a "celestial" gene show a fixed diamond cost, and single-gene
            // ones show their coin cost.
            if (data.genes.Contains("celestial"))
            {
                AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), "1250", UIController.currencyType.DIAMONDS);
            }
            else if (data.genes.Count == 1)
            {
                AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), data.cost_coins.ToString(), UIController.currencyType.COINS);

            }
            else
            {
                // Other MSM2 monsters read a value from XP table 629, using cost_coins as the
                // argument, and show it in diamonds. If the table is missing, no cost row is
                // added, but the sell row below still is.
                XPTableData xpTable = context.Data.GetXPTable(629);
                if (xpTable != null)
                {
                    int cost = (int)context.TableValueAsDouble(xpTable, data.cost_coins);
                    AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_COST"), cost.ToString(), UIController.currencyType.DIAMONDS);
                }
            }
            // The MSM2 sell price is half of sell_price by integer division, so 25 shows as 12.
            AddInfoItem(SOLVEDEXLocalization.Instance.getString("LABEL_SELL"), (data.sell_price/2).ToString(), UIController.currencyType.COINS);

        }

        linkedMonsterId = data.linkedId;
        // The button is shown for any non-zero linked id.
        linkedMonsterButton.gameObject.SetActive(!(linkedMonsterId == 0));

        // Label text is chosen from isRare: a rare monster gets the MONSTER_COMMON string, and any
        // other gets MONSTER_RARE.
        if(data.isRare){
            Text buttonText = linkedMonsterButton.GetComponentInChildren<Text>();
            buttonText.text = SOLVEDEXLocalization.Instance.getString("MONSTER_COMMON");
        } else {
            Text buttonText = linkedMonsterButton.GetComponentInChildren<Text>();
            buttonText.text = SOLVEDEXLocalization.Instance.getString("MONSTER_RARE");
        }
    }

    /// <summary>
    /// Adds a row with no currency icon.
    /// </summary>
    private void AddInfoItem(string key, string val){
        AddInfoItem(key, val, UIController.currencyType.NONE);
    }

    /// <summary>
    /// Builds one row from the prefab and picks its icon from the currency type. Coin icons follow
    /// UIController's current context, not the context given to Init.
    /// </summary>
    private void AddInfoItem(string key, string val, UIController.currencyType currency){
        MonsterInfoItem newItem = Instantiate(InfoItemPrefab);
        newItem.ItemName.text = key;
        newItem.ItemValue.text = val;
        switch(currency){
            case UIController.currencyType.COINS:
                if (UIController.Instance.CurrentContext == UIController.Instance.MSM1Context)
                {
                    newItem.Currency.sprite = msm1CoinIcon;
                }
                else
                {
                    newItem.Currency.sprite = msm2CoinIcon;
                }
                break;
            case UIController.currencyType.DIAMONDS:
                newItem.Currency.sprite = diamondIcon;
                break;
            case UIController.currencyType.ETHEREAL:
                newItem.Currency.sprite = shardIcon;
                break;
            case UIController.currencyType.STARPOWER:
                newItem.Currency.sprite = starpowerIcon;
                break;
            case UIController.currencyType.KEYS:
                newItem.Currency.sprite = keyIcon;
                break;
            case UIController.currencyType.XP:
                newItem.Currency.sprite = xpIcon;
                break;
            case UIController.currencyType.RELICS:
                newItem.Currency.sprite = relicIcon;
                break;
            case UIController.currencyType.NONE:
                // Rows with no currency have their icon object destroyed rather than just hidden.
                Destroy(newItem.Currency.gameObject);
                break;
        }
        // Passing false keeps the prefab's local layout values when the row is moved under the
        // container.
        newItem.transform.SetParent(infoItemsRoot, false);
    }


    private void setType(MonsterData data)
    {
        // Several class id strings share one group; for example, CLASS_RARE_NATURAL counts as
        // NATURAL. An unlisted id leaves monsterType unchanged.
        switch(data.classId){
            case "CLASS_NATURAL":
            case "CLASS_RARE_NATURAL":
                monsterType = monsterClass.NATURAL;
                break;
            case "CLASS_ETHEREAL":
            case "CLASS_RARE_ETH":
                monsterType = monsterClass.ETHEREAL;
                break;
            case "CLASS_SUPERNATURAL":
                monsterType = monsterClass.SUPERNATURAL;
                break;
            case "CLASS_RARE_SUPERNAT":
                monsterType = monsterClass.RARE_SUPERNATURAL;
                break;
            case "CLASS_SUPERETHEREAL":
                monsterType = monsterClass.SUPERETHEREAL;
                break;
            case "CLASS_LEGENDARY":
                monsterType = monsterClass.LEGENDARY;
                break;
            case "CLASS_DIPSTER":
                monsterType = monsterClass.DIPSTER;
                break;
            case "CLASS_SEASON_CHRISTMAS":
            case "CLASS_SEASON_EASTER":
            case "CLASS_SEASON_HALLOWEEN":
            case "CLASS_SEASON_SUMMER":
            case "CLASS_SEASON_VALENTINE":
            case "CLASS_RARE_SEASONAL":
                monsterType = monsterClass.SEASONAL;
                break;
            case "MSM2":
                monsterType = monsterClass.MSM2;
                break;
            default:
                break;
        }
        if(data.genes.Count==1){
            monsterDNA = monsterGenes.SINGLE;
        } else if(data.genes.Count>1){
            monsterDNA = monsterGenes.MULTI;
        }
    }

    /// <summary>
    /// Hides the button, then opens a new MonsterInfoMenu for the linked monster, passing it under
    /// "monster" and this panel's context under "context".
    /// </summary>
    public void OnLinkedMonsterButtonClicked()
    {
        linkedMonsterButton.gameObject.SetActive(false);

        MonsterData linkedData = context.Data.GetMonster(linkedMonsterId);

        UIController.Instance.PushMenu("MonsterInfoMenu", new Dictionary<string, object> { { "monster", linkedData }, { "context", context } });
    }

    /// <summary>
    /// Callback run when the animation is ready. It fades the image to full opacity over half a
    /// second on scaled time, and does nothing if animTarget is unset or destroyed.
    /// </summary>
    private void FadeInAnimTarget()
    {
        if (animTarget != null)
        {
            animTarget.CrossFadeAlpha(1f, 0.5f, false);
        }
    }
}
