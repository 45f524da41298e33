using System.Collections.Generic;

/// <summary>
/// A named group of gene filters shown together in the filter popup.
/// </summary>
public class FilterGroupData
{
	public string name;
	public List<string> filters;
}
