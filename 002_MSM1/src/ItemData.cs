/*
 * Serializable item record for the item info menu, linking to one creation recipe id and a list of
 * recipe ids.
 */
using AdvancedInspector;
using DLC;
using System.Collections.Generic;

[System.Serializable]
public class ItemData
{
	public int id;

	public string name;
	public string description;

	public int sell_price;

	public bool ignore;

	[Inspect]
	public SpriteRef graphic;
	public int creationRecipe;
	public List<int> recipes;
}
