/*
 * Gives every DLC asset a 64-bit id wrapped in a serializable AssetId struct. The struct converts
 * implicitly to and from long, and from a GUID string hashed with Hash64; the id 0 means no asset.
 */
using System;
using UnityEngine;
using UnityCommon;
using UnityCommon.Util;
using Sirenix.OdinInspector;
using Object = UnityEngine.Object;

namespace DLC
{
    [Serializable]
    public class DLCAsset : ScriptableObject
    {
        [HideInInspector]
        public AssetId __asset_id;

        [ShowInInspector]
        [PropertyOrder(-100)]
        [LabelText("Asset ID")]
        public long Id
        {
            get { return __asset_id.__id; }
        }

        [Serializable]
        public struct AssetId
        {
            [HideLabel]
            [DisplayAsString]
            public long __id;
            public bool IsNull
            {
                get { return __id == 0; }
            }

            /// <summary>
            /// Equality and hashing use only __id, so two AssetIds built from the same GUID string
            /// compare equal.
            /// </summary>
            public override bool Equals(System.Object obj)
            {
                if (obj is AssetId)
                {
                    return object.Equals(__id, ((AssetId)obj).__id);
                }
                else
                {
                    return false;
                }
            }

            public override int GetHashCode()
            {
                return __id.GetHashCode();
            }

            public static implicit operator long(AssetId value)
            {
                return value.__id;
            }

            public static implicit operator AssetId(long value)
            {
                return new AssetId { __id = value };
            }

            public static implicit operator AssetId(string guid)
            {
                // A null or empty GUID maps to 0, which IsNull treats as no asset; any other
                // string is hashed, and a hash that happens to be 0 would also read as null.
                return new AssetId { __id = (!string.IsNullOrEmpty(guid)) ? guid.Hash64() : 0 };
            }
        }
    }
}
