using System;
using System.Collections;
using System.Collections.Generic;
using UnityCommon.Util;
using UnityEngine;

/// <summary>
/// Represents a set of ads for a native-ad-placement
/// </summary>
public class NativeAdPlacement
{
    private String placementName = string.Empty;
    private List<NativeAd> ads = new List<NativeAd>();


    /// <summary>
    /// Instantiate the native ad placegroup from json
    /// </summary>
    /// <param name="json">The serialized json</param>
    public NativeAdPlacement(String json)
    {
        Hashtable ht =(Hashtable)MiniJSON.jsonDecode(json);

        placementName = (string) ht["placement_name"];
            
        // Each ad is re-encoded so NativeAd parses its own JSON; a missing "ad_list" leaves adList
        // null and the foreach throws.
        ArrayList adList =(ArrayList)ht["ad_list"];
        Debug.Log("placement name = "+ placementName);

        foreach(var ad in adList)
        {


            this.ads.Add(new NativeAd(MiniJSON.jsonEncode(ad)));

        }

    }
    /// <summary>
    /// Returns the live list, so callers' changes affect this placement.
    /// </summary>
    public List<NativeAd> getAds()
    {

        return this.ads;

    }


}
