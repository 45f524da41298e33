/*
 * Serializable record of one monster's text, art references, genes, costs, xp, breeding and flag
 * values. The deep-link handler passes it to the monster info menu.
 */
using AdvancedInspector;
using DLC;
using System.Collections.Generic;

[System.Serializable]
public class MonsterData
{
	public int id;
	public int entity_id;
	public string classId;
	public string monsterName;
	public string description;
	public string adultDescription;

	[Inspect]
	public SpriteRef portrait;
	[Inspect]
	public SpriteRef spore;

	public List<string> genes;

	/// <summary>
	/// Both fields declared on this line carry the Inspect attribute.
	/// </summary>
	[Inspect]
	public AnimData2DRef animation_adult, animation_baby;
	[Inspect]
	public PrefabRef msm1AnimObj;

	public int beds;
	public int level;

	public bool isRare;
	public bool isFavourite;

	public bool isCollected;
	public bool ignore;

	public int linkedId;
	public int xp;

	public int cost_coins;
	public int cost_diamonds;
	public int cost_eth_currency;
	public int cost_starpower;
	public int sell_price;
	public int breed_time;

	public List<int> likes;
}
