/// <summary>
/// The filter options besides genes that a game context keeps between uses of the filter popup.
/// </summary>
public class FilterExtraData
{
	public string searchWord;
	public bool rareOnly;
	public bool favouriteOnly;
	public bool collectedOnly;
}
