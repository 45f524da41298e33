using System;

namespace UnityCommon.Anim2D
{
	/// <summary>
	/// Named string properties of an animation or one of its nodes, kept through serialization.
	/// </summary>
	[Serializable]
	public class AnimPropertiesDictionary : UDictionary<string, string>
	{
	}
}
