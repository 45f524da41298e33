/*
 * Serializable extra entry with an id, a title, a description and an optional image reference.
 */
using AdvancedInspector;
using DLC;

[System.Serializable]
public class ExtraData
{
	public int id;

	public string title;
	public string description;

	[Inspect]
	public SpriteRef optionalImage;
}
