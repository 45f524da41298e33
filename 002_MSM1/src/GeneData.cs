/*
 * Serializable gene record: the gene id as the monsters list it, and its icon.
 */
using AdvancedInspector;
using DLC;

[System.Serializable]
public class GeneData
{
	public string id;
	[Inspect]
	public SpriteRef graphic;
}
