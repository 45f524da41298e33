// Stand-in for the ad, mediation and attribution SDKs (AdManager, AdSupport, AdDataRequester,
// ads.UnityAdManager, CachedNativeAds, SOLVEDEXTenjin). Compiled into the app, since it hands out
// the app's NativeAd. No ad network is reached: a placement shows no ad, and native ads exist only
// when the host gives the mediation data (AdDataRequester.NativePlacementsJson, the placements as
// the ad server sends them). What is shown, clicked or reported goes to the log. Deep links reach
// the app as the SDK delivers them: the host hands a link to UnityAdManager.ReceiveDeeplink, and
// HandleDeeplink raises onSendDeepLinkMsg(action, query).
using System;
using System.Collections.Generic;
using javax.json;
using UnityCommon;
using UnityEngine;

public class AdManager
{
    public static readonly AdManager Instance = new AdManager();
    const string FILE = "ads";

    public LocalAdData LocalData { get; private set; } = new LocalAdData();

    /// <summary>Reads the ad timestamps saved by earlier runs.</summary>
    public void LoadLocalAdData()
    {
        string json = VFS.LoadStringFromFile("save", null, FILE);
        LocalData = json == null ? new LocalAdData() : new LocalAdData(JsonReader.createReader(json).readObject());
    }

    internal void Shown(string placement)
    {
        LocalData.modifyTime(placement, DateTime.UtcNow);
        VFS.SaveStringToFile("save", null, FILE, LocalData.toJson().toString());
    }
}

public static class AdSupport
{
    public static void showPlacement(string placement)
    {
        showPlacement(placement, string.Empty, false, false);
    }

    /// <summary>Records the placement as shown; there is no ad to show.</summary>
    public static void showPlacement(string placement, string tag, bool launch, bool paid)
    {
        Debug.Log("[ads] placement " + placement + ": no ad");
        AdManager.Instance.Shown(placement);
    }
}

public static class AdDataRequester
{
    /// <summary>Host setting: the native ad placements as JSON objects in an array; none by default.</summary>
    public static string NativePlacementsJson;

    internal static readonly Dictionary<string, NativeAdPlacement> placements = new Dictionary<string, NativeAdPlacement>();

    public static bool RequestingMediation { get; private set; }

    public static void giveDataTrackingConsent(bool consent)
    {
        Debug.Log("[ads] data tracking consent " + consent);
    }

    public static void requestMediationData()
    {
        placements.Clear();
        if (!string.IsNullOrEmpty(NativePlacementsJson))
            foreach (var item in JsonReader.createReader(NativePlacementsJson).readArray().obj)
            {
                var placement = new NativeAdPlacement(MiniJSON.jsonEncode(item));
                placements[(string)((System.Collections.Hashtable)item)["placement_name"]] = placement;
            }
        RequestingMediation = false;
    }
}

/// <summary>The native ads of one placement, loaded from the mediation data; waits while loading.</summary>
public class CachedNativeAds : CustomYieldInstruction
{
    readonly string placement;
    NativeAd ad;
    bool initialized;

    public CachedNativeAds(string placement) { this.placement = placement; }

    public void Load(Action callback)
    {
        NativeAdPlacement found;
        if (AdDataRequester.placements.TryGetValue(placement, out found) && found.getAds().Count > 0)
            ad = found.getAds()[0];
        initialized = true;
        if (callback != null)
            callback();
    }

    public bool Initialized() { return initialized; }
    public bool HasAd() { return ad != null; }
    public NativeAd GetAd() { return ad; }
    public override bool keepWaiting { get { return !initialized; } }
}

public static class SOLVEDEXTenjin
{
    public static void GiveDataTrackingConsent(bool consent) { Debug.Log("[attribution] consent " + consent); }
    public static void Init() { Debug.Log("[attribution] init"); }
}

namespace ads
{
    public static class UnityAdManager
    {
        public delegate void DeepLinkDelegate(string action, Dictionary<string, string> query);
        public static event DeepLinkDelegate onSendDeepLinkMsg;

        static string pendingLink;

        /// <summary>Host: a link the app was opened with, handed on at the next HandleDeeplink.</summary>
        public static void ReceiveDeeplink(string url) { pendingLink = url; }

        /// <summary>Raises onSendDeepLinkMsg for a pending link: its host part is the action, its query the values.</summary>
        public static void HandleDeeplink()
        {
            if (pendingLink == null)
                return;
            var uri = new Uri(pendingLink);
            pendingLink = null;
            var query = new Dictionary<string, string>();
            foreach (var pair in uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                query[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
            }
            if (onSendDeepLinkMsg != null)
                onSendDeepLinkMsg(uri.Host, query);
        }

        public static void SendClick(NativeAd ad) { Debug.Log("[ads] click " + ad.placementName + " " + ad.id); }
        public static void SendImpression(NativeAd ad) { Debug.Log("[ads] impression " + ad.placementName + " " + ad.id); }
    }
}
