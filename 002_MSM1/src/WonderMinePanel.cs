/*
 * Shows the WonderMine cave loot entries and a slider that picks a level, which every entry then
 * applies to itself. Init must run first. It stores the context that localises the names, resets
 * allLoot and creates one CaveLoot per item under contentRoot. The slider level is shown starting
 * from 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WonderMinePanel : MenuPanel {

    public Text title;
    public Text sliderTitle;
    public Slider slider;
    public Image handle;
    public Text number;
    public Sprite slimeSprite;
    public Sprite mushroomSprite;
    public Sprite hotPepperSprite;
    public Sprite amberSprite;
    public Sprite glitterSprite;
    public Sprite springSprite;
    public Sprite copperSprite;
    public Sprite diamondSprite;
    public Sprite diceSprite;
    public CaveLoot caveLootPrefab;
    public List<CaveLoot> allLoot;

    public Transform contentRoot;

    IGameContext context;

    /// <summary>
    /// Calling Init again replaces allLoot but leaves the CaveLoot objects already under
    /// contentRoot in place.
    /// </summary>
    public void Init(IGameContext context)
    {
        this.context = context;
        allLoot = new List<CaveLoot>();

        title.text = SOLVEDEXLocalization.Instance.getString("HEADING_WONDERMINE");
        sliderTitle.text = SOLVEDEXLocalization.Instance.getString("LABEL_WONDERMINE_SLIDER");
        number.text = "1";
        AddCaveLoot("ITEM_NAME_SLIME", slimeSprite, 40);
        AddCaveLoot("ITEM_NAME_MUSHROOM", mushroomSprite, 30);
        AddCaveLoot("ITEM_NAME_HOT_PEPPER", hotPepperSprite, 15);
        AddCaveLoot("ITEM_NAME_AMBER", amberSprite, 10);
        AddCaveLoot("ITEM_NAME_GLITTER", glitterSprite, 5);
        AddCaveLoot("ITEM_NAME_SPRING", springSprite, 3);
        AddCaveLoot("ITEM_NAME_COPPER", copperSprite, 2);
        AddCaveLoot("ITEM_NAME_DIAMONDS", diamondSprite, 6);
        AddCaveLoot("ITEM_NAME_DICE", diceSprite, 1);
    }

    /// <summary>
    /// The slider value is truncated to an int level and shown as level + 1, so a value of 0
    /// displays "1", the same as the label Init sets.
    /// </summary>
    public void onSliderChanged(float value)
    {
        int lvl = (int)value;
        number.text = string.Format("{0}", (lvl + 1));
        foreach (var loot in allLoot)
        {
            loot.update(lvl);
        }
    }

    /// <summary>
    /// Localises the name through the stored context, so context must already be set when this
    /// runs.
    /// </summary>
    void AddCaveLoot(string name, Sprite img, int baseChance)
    {
        CaveLoot loot = Instantiate(caveLootPrefab, contentRoot);
        loot.Init(context.GetLocalizedText(name), img, baseChance);
        allLoot.Add(loot);
    }
}
