using UnityCommon.Singleton;

namespace UnityCommon.PolyManager2D
{
	/// <summary>
	/// Per-pixel picking: renderers subscribe to switch to their pick colour while the pick pass
	/// renders and back after it.
	/// </summary>
	public class SelectPerPixelManager : SingletonBehaviour<SelectPerPixelManager>
	{
		public delegate void PickRenderHandler();

		public event PickRenderHandler OnPickRenderStart;

		public event PickRenderHandler OnPickRenderEnd;
	}
}
