using UnityEngine;

namespace UnityCommon.Anim2D
{
	/// <summary>
	/// World axes of the animation plane: x right, y up, facing along +z (the camera's view).
	/// </summary>
	public static class Anim2DConstants
	{
		public static readonly Vector3 GlobalDirForward = Vector3.forward;
		public static readonly Vector3 GlobalDirUp = Vector3.up;
		public static readonly Vector3 GlobalDirRight = Vector3.right;
	}
}
