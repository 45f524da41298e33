/*
 * Serializable recipe tied to a structure id, with requirement and reward id lists and separate
 * count lists, plus time, product and an ignore flag.
 */
using AdvancedInspector;
using DLC;
using System.Collections.Generic;

[System.Serializable]
public class RecipeData
{
	public int id;
	public int structureId;

	public List<int> requirements;
	public List<int> requirementCounts;
	public List<int> rewards;
	public List<int> rewardCounts;

	public int time;
	public int product;

	public bool ignore;
}
