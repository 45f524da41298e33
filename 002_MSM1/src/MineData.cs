/*
 * Serializable mine entry that pairs a time with a diamond amount and has no id.
 */
using AdvancedInspector;
using DLC;

[System.Serializable]
public class MineData
{
	public int time;
	public int diamonds;
}
