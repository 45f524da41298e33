/*
 * Holds a reference to a DLC asset as its serialized id plus a cached object, which subclasses
 * resolve from the id on first read through getRunTimeData. Setting the id drops the cache only
 * when the id changes, and setting the object rewrites the id from the asset, so the two stay in
 * step.
 */
using System;
using UnityEngine;
using UnityCommon;
using Sirenix.OdinInspector;
using Object = UnityEngine.Object;

namespace DLC
{
    public abstract class DLCAssetRefBase
    {
        public abstract DLCAsset.AssetId AssetID { get; set; }
        
        public abstract DLCAssetRefBase clone();
    }

    [Serializable]
    public abstract class DLCAssetRef<T> : DLCAssetRefBase where T : DLCAsset, new()
    {
        [SerializeField]
        DLCAsset.AssetId assetId;

        T obj;

        public override DLCAsset.AssetId AssetID
        {
            get
            {
                return assetId;
            }
            set
            {
                // Assigning the same id again keeps the cached object, so no reload happens.
                if(!assetId.Equals(value)) {
                    obj = null;
                }
                assetId = value;
            }
        }

        [ShowInInspector]
        public T Object
        {
            get 
            {
                if (!assetId.IsNull && obj == null)
                {
                    obj = getRunTimeData(assetId);
                }
                return obj;
            }
            set { 
                obj = value;
                if(obj == null)
                {
                    assetId = new DLCAsset.AssetId();
                } else
                {
                    assetId = obj.__asset_id;
                }
            }
        }

        public bool IsNull
        {
            get
            {
                // Reading Object here can call getRunTimeData, so this check may load the asset; a
                // non-zero id whose lookup returns null still counts as null.
                return assetId.IsNull || object.ReferenceEquals(Object, null);
            }
        }

        public abstract T getRunTimeData(DLCAsset.AssetId assetId);

        public DLCAssetRef()
        {
            this.assetId = new DLCAsset.AssetId();
        }

        public DLCAssetRef(DLCAsset.AssetId assetId)
        {
            this.assetId = assetId;
            this.obj = null;
        }

        public DLCAssetRef(T obj)
        {
            this.assetId = new DLCAsset.AssetId();
            this.obj = null;
            // Goes through the Object setter so assetId is copied from obj.__asset_id.
            this.Object = obj;
        }
    }
}
