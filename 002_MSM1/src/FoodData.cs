/*
 * Serializable food entry with an id, amounts, cost, time, xp and a label.
 */
using AdvancedInspector;
using DLC;

[System.Serializable]
public class FoodData
{
	public int id;
	public int food;
	public int cost;

	public int time;
	public int xp;

	public string label;
}
