/*
 * Wraps an ArrayList of decoded JSON values behind typed getters and adders, with JSON text
 * produced by HTTP.JsonSerializer. Nested objects and arrays are held as their raw Hashtable or
 * ArrayList and rewrapped on each get, so wrappers share storage rather than copy it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Networking;

namespace javax.json {
public class JsonArray
{
	public ArrayList obj;

	public JsonArray(ArrayList a)
	{
		this.obj = a;
	}

	public string getString(int index)
	{
		return (string)this.obj[index];
	}

	public JsonNumber getJsonNumber(int index)
	{
		return new JsonNumber(this.obj[index]);
	}

	public int getInt(int index)
	{
		// Convert.ToInt32 rounds fractional values to the nearest even integer, so 2.5 reads as 2
		// and 3.5 as 4.
		return Convert.ToInt32(this.obj[index], CultureInfo.InvariantCulture);
	}

	public bool getBoolean(int index)
	{
		return (bool)this.obj[index];
	}

	public JsonObject getJsonObject(int index)
	{
		return new JsonObject((Hashtable)this.obj[index]);
	}

	public JsonArray getJsonArray(int index)
	{
		return new JsonArray((ArrayList)this.obj[index]);
	}

	public void add(string value)
	{
		this.obj.Add(value);
	}

	public void add(int value)
	{
		this.obj.Add(value);
	}

	public void add(long value)
	{
		this.obj.Add(value);
	}

	public void add(bool value)
	{
		this.obj.Add(value);
	}

	public void add(JsonObject value)
	{
		this.obj.Add(value.obj);
	}

	public void add(JsonArray value)
	{
		this.obj.Add(value.obj);
	}

    public int size(){
        // A null backing list is logged here, and the Count access below then throws
        // NullReferenceException.
        if(this.obj == null){
            UnityEngine.Debug.LogError("something broke");
        }
        return this.obj.Count;
    }

    public string toString(){
    	return HTTP.JsonSerializer.Encode(this.obj);
    }

    public void sort(int column){
        // Rows are arrays, ordered by their item at column.
        this.obj.Sort(Comparer<object>.Create((a, b) => Comparer.Default.Compare(((ArrayList)a)[column], ((ArrayList)b)[column])));
    }

    public void remove(int index){
        this.obj.RemoveAt(index);
    }
}
}
