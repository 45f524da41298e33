using System;
using UnityCommon.Anim2D;

/// <summary>
/// A DLC reference to an AnimData2D asset, loaded like PrefabRef.
/// </summary>
[Serializable]
public class AnimData2DRef : DLC.ObjectRef<AnimData2D>
{
}
