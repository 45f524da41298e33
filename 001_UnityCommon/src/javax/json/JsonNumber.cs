/*
 * Holds one decoded JSON number and converts it on demand with invariant-culture Convert calls, so
 * a numeric string such as "42" also reads as 42.
 */
using System;
using System.Globalization;
using UnityEngine.Networking;
namespace javax.json {
public class JsonNumber
{
	protected object obj;

	public JsonNumber(object o)
	{
		this.obj = o;
	}

	public double doubleValue() {
		return Convert.ToDouble(this.obj, CultureInfo.InvariantCulture);
	}

	public int intValue() {
		return Convert.ToInt32(this.obj, CultureInfo.InvariantCulture);
	}

	public long longValue() {
		return Convert.ToInt64(this.obj, CultureInfo.InvariantCulture);
	}
}
}
