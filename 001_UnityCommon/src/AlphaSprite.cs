/*
 * Pairs a sprite with an optional alpha texture; a bare Sprite converts implicitly with alpha left
 * null.
 */
using UnityEngine;

[System.Serializable]
public struct AlphaSprite
{
    [SerializeField, HideInInspector] 
    public Sprite sprite;
    [SerializeField, HideInInspector]
    public Texture alpha;

    public AlphaSprite(Sprite s, Texture a = null)
    {
        sprite = s;
        alpha = a;
    }

    public void clear() {sprite = null; alpha = null;}

    public static implicit operator AlphaSprite(Sprite s)
    {
        return new AlphaSprite(s, null);
    }
    public override bool Equals(object obj)
    {
        // A null argument counts as equal when sprite is null; otherwise the default
        // field-by-field struct comparison applies.
        if (object.ReferenceEquals(obj, null) && object.ReferenceEquals(this.sprite, null))
        {
            return true;
        }
        return base.Equals(obj);
    }


}
