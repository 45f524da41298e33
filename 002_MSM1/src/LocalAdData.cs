/*
 * Keeps the last time for each ad placement name and converts the data to and from a JSON object.
 * That object's "ad_timestamps" entry is an array of [placement, time since epoch] pairs, which
 * are read back as milliseconds after 1970-01-01 UTC. modifyTime and getTime work on the in-memory
 * sorted map, and getTime returns the epoch for any placement never set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityCommon.Util;
using javax.json;

public class LocalAdData
{
	private static readonly DateTime epoch = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);

	protected static JsonBuilderFactory JsonFactory = new JsonBuilderFactory ();
	private const string TIMESTAMPS = "ad_timestamps";

	private SortedDictionary<string, DateTime> times = new SortedDictionary<string, DateTime>();

	public LocalAdData(){}

	public LocalAdData (JsonObject json)
	{
		if (json.containsKey (TIMESTAMPS))
		{
			// When the key is absent, the map stays empty.
			times = jsonArrayToTimes(json.getJsonArray (TIMESTAMPS));
		}
	}

	public JsonObject toJson ()
	{
		JsonObjectBuilder builder = JsonFactory.createObjectBuilder ();
		builder.add (TIMESTAMPS, timesToJsonArray(times));
		return builder.build();
	}

	private static JsonArray timesToJsonArray(SortedDictionary<string, DateTime> dict)
	{
		JsonArrayBuilder contents = JsonFactory.createArrayBuilder();
		foreach (var kvp in dict) {
			JsonArrayBuilder content = JsonFactory.createArrayBuilder ();
			content.add (kvp.Key);
			content.add (kvp.Value.TimeSinceEpoch ());
			contents.add (content.build());
		}
		return contents.build ();
	}

	private static SortedDictionary<string, DateTime> jsonArrayToTimes(JsonArray contents)
	{
		SortedDictionary<string, DateTime> dict = new SortedDictionary<string, DateTime> ();
		for (int i = 0; i < contents.size (); i++) {
			JsonArray content = contents.getJsonArray (i);
			// Add throws when a placement name appears twice in the array.
			dict.Add (content.getString(0), epoch.AddMilliseconds (content.getJsonNumber(1).longValue()));
		}
		return dict;
	}

	public void modifyTime(string placement, DateTime time)
	{
		if (times.ContainsKey (placement)) {
			times [placement] = time;
		} else {
			times.Add (placement, time);
		}
	}

	public DateTime getTime(string placement)
	{
		if (times.ContainsKey (placement)) {
			return times [placement];
		}
		// Because unknown placements get 1970-01-01 UTC, they compare as earlier than any time
		// actually recorded.
		return epoch;
	}
}
