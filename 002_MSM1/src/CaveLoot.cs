using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One wonder mine loot with its chance at the chosen level.
/// </summary>
public class CaveLoot : MonoBehaviour
{
    public Image icon;
    public Text lootName;
    public Text chance;

    private int baseChance;

    public void Init(string name, Sprite sprite, int baseChance)
    {
        lootName.text = name;
        icon.sprite = sprite;
        this.baseChance = baseChance;
        update(0);
    }

    /// <summary>
    /// Level n is n + 1 digs, each finding this loot at baseChance percent, so the chance of at
    /// least one is 1 - (1 - p)^(n + 1), rounded: 40 at level 1 gives 64%.
    /// </summary>
    public void update(int level)
    {
        chance.text = string.Format("{0}%", Math.Round(100 * (1 - Math.Pow(1 - baseChance / 100.0, level + 1))));
    }
}
