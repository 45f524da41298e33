/*
 * Level slider for a structure's upgrades, set up for whichever context is passed. In the MSM1
 * context it collects the structure's upgradesTo chain, and the chain length is the maximum level.
 * In other contexts the maximum comes from data.max_level. The slider for the other context is
 * destroyed. Each level change is reported through the callback: as a structure id for non-castle
 * MSM1 structures, and as the level number otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityCommon.Singleton;

public class StructureUpgradeSliderPanel : MenuPanel
{
    public Slider sliderMSM1;
    public Slider sliderMSM2;
    private Slider slider;

    public Image levelHandleMSM1;
    public Image levelHandleMSM2;
    public Text levelNumberMSM2;
    private Image levelHandle;

    int level = 1;
    public Sprite[] levelSpritesMSM1;
    public Sprite[] levelSpritesMSM2;
    private Sprite[] levelSprites;

    private List<StructureData> msm1Upgrades = null;

    private Action<int> onSliderChanged = null;

    private int structureId = 0;
    private int max_level = 0;
    private bool castle = false;

    IGameContext context;

    public void Init(StructureData data, IGameContext context, Action<int> onSliderChanged)
    {
        castle = string.Equals(data.structureType, "castle");
        this.onSliderChanged = onSliderChanged;
        structureId = data.id;
        this.context = context;
        // This runs before the chain is built and while max_level is still 0. So on first Init a
        // non-castle MSM1 panel reports nothing here, while castles and other contexts report
        // level 1.
        UpdateValues();
        msm1Upgrades = new List<StructureData>();

        if (context == UIController.Instance.MSM1Context)
        {
            slider = sliderMSM1;
            Destroy(sliderMSM2.gameObject);

            StructureData curr = data;
            // Walks upgradesTo until GetStructure returns null, starting with data itself.
            // Example: for A→B→C, entries 0 to 2 are levels 1 to 3 and max_level is 3.
            while (curr != null)
            {
                msm1Upgrades.Add(curr);
                curr = context.Data.GetStructure(curr.upgradesTo);
            }

            levelSprites = levelSpritesMSM1;
            levelHandle = levelHandleMSM1;
            max_level = Math.Max(1, msm1Upgrades.Count);
        } else
        {
            slider = sliderMSM2;
            Destroy(sliderMSM1.gameObject);

            levelSprites = levelSpritesMSM2;
            levelHandle = levelHandleMSM2;
            max_level = data.max_level;

            if (levelNumberMSM2 != null)
            {
                levelNumberMSM2.text = level.ToString();
            }
        }

        // Level is 1 here, so each sprite array needs at least one entry.
        levelHandle.sprite = levelSprites[level - 1];
        slider.maxValue = max_level;
    }

    public void OnLevelChanged(float v)
    {
        // The cast truncates, so a value of 2.7 becomes level 2.
        level = (int)v;

        if (context == UIController.Instance.MSM1Context)
        {
            // A missing or null sprite leaves the previous handle image in place.
            if (levelSprites.Length >= level && levelSprites[level - 1] != null)
            {
                levelHandle.sprite = levelSprites[level - 1];
            }
        } else if (levelNumberMSM2 != null)
        {
            levelNumberMSM2.text = level.ToString();
        }

        UpdateValues();
    }

    private void UpdateValues()
    {
        if (onSliderChanged != null) {
            if (context == UIController.Instance.MSM1Context)
            {
                if (castle)
                {
                    onSliderChanged.Invoke(level);
                }
                else if (level <= max_level && msm1Upgrades[level - 1] != null)
                {
                    // Example: level 2 reports the id of the chain's second structure.
                    onSliderChanged.Invoke(msm1Upgrades[level - 1].id);
                }
            } else
            {
                onSliderChanged.Invoke(level);
            }
        }
    }

    public List<StructureData> GetUpgrades()
    {
        // Returns the list built in Init itself, which stays empty outside the MSM1 context.
        return msm1Upgrades;
    }
}
