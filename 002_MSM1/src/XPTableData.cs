/*
 * Serializable value table: curve parameters in thousandths and a JSON array of per-level
 * overrides, read through the game context's TableValue methods.
 */
[System.Serializable]
public class XPTableData
{
	public int id;
	public string name;
	public int offset;
	public int exponent;
	public int scale;
	public int exponentBase;
	public string overrideValues;
}
