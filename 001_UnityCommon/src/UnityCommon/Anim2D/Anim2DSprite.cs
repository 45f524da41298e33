using System.Collections.Generic;
using UnityEngine;

namespace UnityCommon.Anim2D
{
	/// <summary>
	/// One sprite node's quad in an AnimView2D: its sort depth, material, node, the image it
	/// shows with that image's packing offset and UVs, and the four corners before the node's
	/// transform. Pooled: obtain with Create, release with Destroy.
	/// </summary>
	public class Anim2DSprite
	{
		private static readonly List<Anim2DSprite> pool = new List<Anim2DSprite>();

		public int depth;
		public MaterialProperties materialProperties;
		public int nodeIdx;
		public int imageIndex;
		public float packingOffsetX;
		public float packingOffsetY;
		public float u1, u2, v1, v2;

		/// <summary>
		/// Corners in the order of the UVs AnimView2D writes: (u1,v1) (u2,v1) (u1,v2) (u2,v2).
		/// </summary>
		public readonly Vector2[] RawVertices = new Vector2[4];

		private Anim2DSprite()
		{
		}

		/// <summary>
		/// A sprite showing no image yet (imageIndex -1), so the first PrepareForRender sets it up.
		/// </summary>
		public static Anim2DSprite Create()
		{
			Anim2DSprite sprite;
			if (pool.Count > 0)
			{
				sprite = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
			}
			else
			{
				sprite = new Anim2DSprite();
			}
			sprite.imageIndex = -1;
			return sprite;
		}

		public void Destroy()
		{
			pool.Add(this);
		}

		/// <summary>
		/// A quad centred on the origin.
		/// </summary>
		public void setVertexData(float halfwidth, float halfheight)
		{
			RawVertices[0] = new Vector2(-halfwidth, -halfheight);
			RawVertices[1] = new Vector2(halfwidth, -halfheight);
			RawVertices[2] = new Vector2(-halfwidth, halfheight);
			RawVertices[3] = new Vector2(halfwidth, halfheight);
		}
	}
}
