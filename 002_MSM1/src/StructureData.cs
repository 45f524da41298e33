/*
 * Serializable record of one structure, decoration or obstacle: text, art references, type, level
 * and upgrade chain, costs, capacities, extras, likes, recipes and the bakery and mine details.
 */
using AdvancedInspector;
using DLC;
using System.Collections.Generic;

[System.Serializable]
public class StructureData
{
	public int id;
	public string structureName;
	public string description;
	public string structureType;
	[Inspect]
	public SpriteRef graphic;
	public SpriteRef[] msm2_graphics;
	public AnimData2DRef[] msm2_anims;
	public bool ignore;
	public int level;
	public int max_level;
	public int isUpgradable;
	public int upgradesTo;
	public int level_available;
	public int xp;
	public int xpTable;
	public int beds;
	public int warehouseCapacity;
	public int build_time;
	public int cost_coins;
	public int cost_diamonds;
	public int cost_eth_currency;
	public int cost_starpower;
	public int sell_price;
	public bool showRecipes;
	public List<int> recipes;
	public List<int> extras;
	public List<int> likedBy;
	public List<FoodData> bakeryExtraInfo;
	public MineData mineExtraInfo;
}
