using System;
using System.Collections;

using UnityEngine;

public class AssetBundleLoader
{
    public UnityEngine.Object Obj;

    public IEnumerator LoadBundle<T>(string url, int version, string assetName, string assetPath) where T : UnityEngine.Object
    {
        Obj = null;

        while (!Caching.ready) { yield return null; } // Wait until the cache system is ready (async)
        // The version number is the cache key; a higher version forces a fresh download.
        WWW download = WWW.LoadFromCacheOrDownload(url, version); // Load or download the asset
        yield return download; // Wait until it's done (async)

        // On failure Obj stays null; callers check Obj after the coroutine finishes.
        if (download.error != null)
        {
            download.Dispose();
            yield break;
        }

        AssetBundle assetBundle = download.assetBundle; // Get the loaded asset bundle
        download.Dispose(); download = null; // Release the download
        // With no asset name, the bundle's main asset is used.
        if (assetName == string.Empty || assetName == null)
        {
            Obj = assetBundle.mainAsset; // Load the main game object (assuming there is one)
        }
        else
        {
            Obj = assetBundle.LoadAsset<T>(assetName); // Load an object from the bundle
        }

        // Unload the asset bundle but keep the objects loaded from it
        assetBundle.Unload(false);
    }
}
