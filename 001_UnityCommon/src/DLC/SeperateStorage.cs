/*
 * Defines serializable references that name an asset by a guid string and compare by that guid.
 * Typed subclasses cover sprites, prefabs, scenes and textures, and an attribute carries a path
 * and a collect-all flag. GlobalLookupManager maps these guids to bundle entries to load the
 * assets.
 */
using System;
using UnityEngine;

namespace DLC
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
    public class SeperateStorage : Attribute
    {
        public string Path = string.Empty;
        public bool CollectAll = true;
    }

    public class ObjectRefBase
    {
        [SerializeField]
        public string guid;

        [SerializeField]
        public string typeName;

        /// <summary>
        /// Two references compare by guid. A null reference differs from any reference whose guid
        /// is non-empty, and two nulls are equal.
        /// </summary>
        public static bool operator !=(ObjectRefBase x, ObjectRefBase y)
        {
            if (!ReferenceEquals(x, null) && !ReferenceEquals(y, null))
            {
                return x.guid != y.guid;
            }
            else if (!ReferenceEquals(x, null) && ReferenceEquals(y, null))
            {
                return !string.IsNullOrEmpty(x.guid);
            }
            else if (!ReferenceEquals(y, null) && ReferenceEquals(x, null))
            {
                return !string.IsNullOrEmpty(y.guid);
            }

            return false;
        }

        /// <summary>
        /// A null reference equals one whose guid is null or empty. Example: null == new
        /// ObjectRefBase() is true, because the default guid is null.
        /// </summary>
        public static bool operator ==(ObjectRefBase x, ObjectRefBase y)
        {
            if (!ReferenceEquals(x, null) && !ReferenceEquals(y, null))
            {
                return x.guid == y.guid;
            }
            else if (!ReferenceEquals(x, null) && ReferenceEquals(y, null))
            {
                return string.IsNullOrEmpty(x.guid);
            }
            else if (!ReferenceEquals(y, null) && ReferenceEquals(x, null))
            {
                return string.IsNullOrEmpty(y.guid);
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ObjectRefBase))
            {
                return false;
            }

            return this == (ObjectRefBase)obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// True only for a non-null reference with a non-empty guid, so `if (someRef)` tests
        /// whether a reference is set.
        /// </summary>
        public static implicit operator bool(ObjectRefBase exists)
        {
            return !ReferenceEquals(exists, null) && exists.guid != null && exists.guid.Length > 0;
        }
    }

    [Serializable]
    public class ObjectRef<T> : ObjectRefBase where T:UnityEngine.Object
    {
        /// <summary>
        /// Two references of the same type are equal when their guid strings compare equal. Other
        /// objects fall back to the == rules of the base class.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj is ObjectRef<T>)
            {
                ObjectRef<T> other = obj as ObjectRef<T>;
                return string.Compare(guid, other.guid) == 0;
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Uses the guid's hash, or 0 when there is no guid, so references with equal guids hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            if (guid != null)
            {
                return guid.GetHashCode();
            }
            return 0;
        }
    }

    [Serializable]
    public class SpriteRef : ObjectRef<Sprite>
    {
        /// <summary>
        /// Splits a guid of the form "id|name" at '|'. Example: "abc|icon" gives guid "abc" and
        /// name "icon". A null or empty guid gives null for both.
        /// </summary>
        public void splitGuid(out string guid, out string name)
        {
            if(string.IsNullOrEmpty(this.guid))
            {
                guid = null;
                name = null;
                return;
            }
            string[] splitstring = this.guid.Split('|');
            guid = splitstring[0];
            name = splitstring[1];
        }

        public override bool Equals(object obj)
        {
            if (obj != null && obj is SpriteRef)
            {
                SpriteRef other = obj as SpriteRef;
                return string.Compare(guid, other.guid) == 0;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            if (guid != null)
            {
                return guid.GetHashCode();
            }
            return 0;
        }
    }
}

[Serializable]
public class PrefabRef : DLC.ObjectRef<GameObject>
{
}

[Serializable]
public class SceneRef : DLC.ObjectRef<UnityEngine.Object>
{
}

[Serializable]
public class TextureRef : DLC.ObjectRef<Texture>
{
}
