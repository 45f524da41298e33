/*
 * One game's content records. The lookups return null for an unknown id.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameData
{
	public List<MonsterData> monsters = new List<MonsterData>();
	public List<IslandData> islands = new List<IslandData>();
	public List<StructureData> structures = new List<StructureData>();
	/// <summary>
	/// Decorations share StructureData with structures but sit in their own list, reached only
	/// through GetDecoration.
	/// </summary>
	public List<StructureData> decorations = new List<StructureData>();
	public List<ItemData> items = new List<ItemData>();
	public List<RecipeData> recipes = new List<RecipeData>();
	public List<ExtraData> extras = new List<ExtraData>();
	public List<GeneData> genes = new List<GeneData>();
	public List<XPTableData> xpTables = new List<XPTableData>();

	/// <summary>
	/// Each lookup is a linear scan that returns the first record with a matching id, so with a
	/// duplicate id the later records are never found.
	/// </summary>
	public MonsterData GetMonster(int id) { return monsters.Find(x => x.id == id); }
	public IslandData GetIsland(int id) { return islands.Find(x => x.id == id); }
	public StructureData GetStructure(int id) { return structures.Find(x => x.id == id); }
	public StructureData GetDecoration(int id) { return decorations.Find(x => x.id == id); }
	public ItemData GetItem(int id) { return items.Find(x => x.id == id); }
	public RecipeData GetRecipe(int id) { return recipes.Find(x => x.id == id); }
	/// <summary>
	/// Gene ids are strings, the same strings that monster gene lists and filter groups pass in.
	/// </summary>
	public GeneData GetGene(string id) { return genes.Find(x => x.id == id); }
	/// <summary>
	/// Structures refer to their XP table by this int id.
	/// </summary>
	public XPTableData GetXPTable(int id) { return xpTables.Find(x => x.id == id); }
}
