/*
 * Serializable reference to a sprite and its alpha texture; splitGuid delegates to the sprite and
 * yields nulls when none is set.
 */
using UnityEngine;

[System.Serializable]
public struct AlphaSpriteRef {
    public DLC.SpriteRef sprite;
    public TextureRef alpha;

    public void splitGuid(out string guid, out string name)
    {
	    if (sprite != null)
	    {
		    sprite.splitGuid(out guid, out name);
	    }
	    else
	    {
		    guid = null;
		    name = null;
	    }
    }

    public bool IsNull => sprite == null || string.IsNullOrEmpty(sprite.guid);
}
