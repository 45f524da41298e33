/*
 * Maps asset GUID strings to records holding a key, a path, a bundle index and a DLC asset id. It
 * also keeps a version number and a list of bundle entries with their load order and preload flag.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityCommon.Util;
using System;
using UnityEngine.Serialization;
using UnityCommon;
using Object = UnityEngine.Object;

namespace DLC
{
    public class GlobalLookupData : ScriptableObject
    {
        [Serializable]
        public class GUID
        {
            public string key;
            public string path;
            public int bundleIndex;
            public DLCAsset.AssetId assetId;
        }

        [Serializable]
        public class GUIDDictionary : UDictionary<string, GUID>
        {

        }

        public uint version;
        public List<BundleInfo> bundleInfo = new List<BundleInfo>();

        public GUIDDictionary GUIDS = new GUIDDictionary();

        public GUID GetPath(string guid)
        {
            GUID ret;

            // A GUID with no entry returns null.
            if (GUIDS.TryGetValue(guid, out ret))
            {
                return ret;
            }
            return null;
        }
    }

    [Serializable]
    public class BundleInfo
    {
        public string bundleName;
        /// <summary>
        /// An unset load order stays at int.MaxValue, so it is never less than any assigned order.
        /// </summary>
        public int loadOrder = int.MaxValue;
        public bool preload;
    }
}
