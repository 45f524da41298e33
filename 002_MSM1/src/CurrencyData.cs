/*
 * Serializable currency entry: an inspectable graphic reference, a name and a description.
 */
using AdvancedInspector;
using DLC;

[System.Serializable]
public class CurrencyData
{
	[Inspect]
	public SpriteRef graphic;
	public string name;
	public string description;
}
