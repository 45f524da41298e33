/*
 * Builds an ad from a MiniJSON-decoded object by copying its image paths, text fields, id and
 * placement. It reports its own clicks and impressions through UnityAdManager.
 */
using System;
using System.Collections;
using ads;
using UnityCommon.Util;
using UnityEngine;

public class NativeAd
{
    /// <summary>
    /// The id.
    /// </summary>
    public int id = -1;
    public string mainImagePath =string.Empty;
    public string iconImagePath =string.Empty;
    public string title =string.Empty;
    public string description=string.Empty;
    public string action=string.Empty;
    public string placementName=string.Empty;


    public NativeAd(String json)
    {
        Hashtable ht =(Hashtable)MiniJSON.jsonDecode(json);

        Debug.Log("Creating Native Ad with json = "+ht.toJson());

        // A missing key reads as null from the Hashtable, so these fields become null instead of
        // staying empty.
        mainImagePath = (string) ht["main_path"];
        iconImagePath = (string) ht["icon_path"];
        // Convert.ToInt32 accepts whatever numeric type the decoder produced. A missing "id" gives
        // 0, not -1.
        id =Convert.ToInt32(ht["id"]);

        title = (string) ht["title"];
        description = (string) ht["description"];
        action = (string) ht["action"];
        placementName = (string) ht["placement"];

    }

    public void reportClick()
    {
        UnityAdManager.SendClick(this);
    }

    public void reportImpression()
    {
        UnityAdManager.SendImpression(this);
    }

}
