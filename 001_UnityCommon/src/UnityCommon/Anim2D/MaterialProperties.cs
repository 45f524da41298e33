using UnityEngine;

namespace UnityCommon.Anim2D
{
	/// <summary>
	/// What a sprite's material is made from. A value type with the default field-by-field
	/// equality, so equal settings share one material (Anim2DMaterialCache) and one submesh.
	/// </summary>
	public struct MaterialProperties
	{
		public Shader shader;
		public Texture texture;
		public Texture alpha;
		public Color color;
		public int renderQueue;
	}
}
