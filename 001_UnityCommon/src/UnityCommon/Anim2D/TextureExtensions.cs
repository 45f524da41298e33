using UnityEngine;

namespace UnityCommon.Anim2D
{
	public static class TextureExtensions
	{
		/// <summary>
		/// Sets the mip-map bias the animation textures are sampled with; a negative bias keeps
		/// scaled-down sprites sharper.
		/// </summary>
		public static void setupMip(this Texture2D texture, float bias)
		{
			texture.mipMapBias = bias;
		}
	}
}
