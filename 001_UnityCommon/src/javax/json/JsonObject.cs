/*
 * Wraps a Hashtable of decoded JSON members with typed getters and put methods, storing nested
 * objects and arrays as their raw Hashtable or ArrayList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Networking;
namespace javax.json {
public class JsonObject
{
	public Hashtable obj;

	public JsonObject(Hashtable h)
	{
		this.obj = h;
	}

	public string getString(string key)
	{
		return (string)this.obj[key];
	}

	public JsonNumber getJsonNumber(string key)
	{
		return new JsonNumber(this.obj[key]);
	}

	public int getInt(string key)
	{
		// A missing key gives null, which Convert.ToInt32 turns into 0 rather than throwing.
		return Convert.ToInt32(this.obj[key], CultureInfo.InvariantCulture);
	}

	public bool getBoolean(string key)
	{
		return (bool)this.obj[key];
	}

	public JsonObject getJsonObject(string key)
	{
		return new JsonObject((Hashtable)this.obj[key]);
	}

	public JsonArray getJsonArray(string key)
	{
		return new JsonArray((ArrayList)this.obj[key]);
	}

	public object get(string key){
		return this.obj[key];
	}

	public void put(string key, string value)
	{
		// Hashtable.Add throws ArgumentException if the key already exists, so each key can be put
		// only once.
		this.obj.Add(key, value);
	}

	public void put(string key, int value)
	{
		this.obj.Add(key, value);
	}

	public void put(string key, long value)
	{
		this.obj.Add(key, value);
	}

	public void put(string key, bool value)
	{
		this.obj.Add(key, value);
	}

	public void put(string key, JsonObject value)
	{
		this.obj.Add(key, value.obj);
	}

	public void put(string key, JsonArray value)
	{
		this.obj.Add(key, value.obj);
	}

	public bool containsKey(string key){
		return this.obj.ContainsKey(key);
	}

	public ICollection keySet(){
		return this.obj.Keys;
	}

	public string toString(){
		return HTTP.JsonSerializer.Encode(this.obj);
	}

	/// <summary>
	/// With the error flag, a direct ToString call on a JsonObject variable fails to compile, while
	/// calls through an object reference still reach this override at runtime.
	/// </summary>
	[Obsolete("this can't be called cause of cross language stuff", true)]
	public override string ToString()
	{
		return this.toString();
	}
}
}
