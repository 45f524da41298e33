/*
 * Serializable island record shown by the island info menu, with text, images, costs and related
 * ids. Level is 1 unless the serialized data sets it.
 */
using AdvancedInspector;
using DLC;
using System.Collections.Generic;

[System.Serializable]
public class IslandData
{
	public int id;

	[Inspect]
	public string islandName;
	[Inspect]
	public string description;

    [Inspect]
    public SpriteRef listImage;
    public SpriteRef image;

	public int cost_coins;
	public int cost_diamonds;
	public string midi;
	public int earningMultiplier;
    public int mirrorId;
    public bool isMirror;
    public int castleId;
	public List<int> extras;

	public int level = 1;
}
