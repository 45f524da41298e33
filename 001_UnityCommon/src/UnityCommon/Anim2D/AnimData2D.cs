/*
 * Holds a 2D animation asset: its timing, looping flag, sprite list with optional alpha textures,
 * node arrays, display size and properties, plus a runtime cache built from the sprite list.
 * InitCache fills the cache's flat arrays per image index, and the GetImage accessors read them
 * back by that same index. So InitCache must run before any accessor, and again after any change
 * to Images that should be seen. ClearCache drops the arrays so the next InitCache rebuilds them.
 * AnimData2DProperties is a separate settings class compared by value.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityCommon.Anim2D
{
	public class AnimData2D : ScriptableObject
	{

		/// <summary>
		/// Pairs a sprite with a separate alpha texture. Only texture and Alpha check for a null
		/// sprite; the other properties read the sprite directly, so callers test texture first, as
		/// Init does.
		/// </summary>
		[System.Serializable]
		public class SpriteWithAlpha
		{
			public Sprite sprite;
			public Texture2D alpha;

			public string name { get { return sprite.name; } }
			public bool packed { get { return sprite.packed; } }
			public Texture2D texture { get { return (sprite != null) ? sprite.texture : null; } }
			public Texture2D Alpha { get { return (sprite != null) ? alpha : null; } }
			public Rect textureRect { get { return sprite.textureRect; } }
			public Rect rect { get { return sprite.rect; } }
			public Vector2 textureRectOffset { get { return sprite.textureRectOffset; } }
			public Vector2 pivot { get { return sprite.pivot; } }
			/// <summary>
			/// Lets a SpriteWithAlpha be passed where a Sprite is expected, yielding the wrapped
			/// sprite, which may be null.
			/// </summary>
			public static implicit operator Sprite(SpriteWithAlpha swa)
			{
				return swa.sprite;
			}
		}

		/// <summary>
		/// Not serialized, so after load it holds null arrays until InitCache runs. Because it is a
		/// struct held in a field, cache.Init and cache.Clear change this field in place.
		/// </summary>
		[System.NonSerialized]
		public CacheData cache;

		/// <summary>
		/// Per-image data kept in flat arrays: image i uses the block starting at i times the
		/// matching _ofs_Count, and the other _ofs_ constants give the position inside that block.
		/// </summary>
		public struct CacheData
		{
			[System.NonSerialized]
			public Texture[,] ImagesTexture;

			[System.NonSerialized]
			public int[,] ImageIDs;

			[System.NonSerialized]
			public float[] ImageSizes;
			[System.NonSerialized]
			public float[] ImageUVs;
			[System.NonSerialized]
			public float[] ImagePackOffset;

			public const int ImageSize_ofs_Count = 2;
			public const int ImageSize_ofs_W = 0;
			public const int ImageSize_ofs_H = 1;

			public const int ImageUV_ofs_Count = 4;
			public const int ImageUV_ofs_U1 = 0;
			public const int ImageUV_ofs_U2 = 1;
			public const int ImageUV_ofs_V1 = 2;
			public const int ImageUV_ofs_V2 = 3;

			public const int ImagePackOffset_ofs_Count = 2;
			public const int ImagePackOffset_ofs_X = 0;
			public const int ImagePackOffset_ofs_Y = 1;


			/// <summary>
			/// After this, every GetImage accessor on AnimData2D fails until Init runs again.
			/// </summary>
			public void Clear()
			{
				ImagesTexture = null;
				ImageIDs = null;
				ImageSizes = null;
				ImageUVs = null;
				ImagePackOffset = null;
			}

			/// <summary>
			/// Each array is built only while it is null, so a second Init keeps the old values
			/// even if Images changed; Clear first to rebuild. Entries whose wrapper or texture is
			/// null get the white texture and a 32 by 32 size instead.
			/// </summary>
			public void Init(List<SpriteWithAlpha> Images)
			{
				bool blnUpdateTexture = false;
				if (blnUpdateTexture || ImageIDs == null)
				{
					ImageIDs = new int[Images.Count, 2];
					for (int i = 0; i < Images.Count; i++)
					{
						if (Images[i] != null && Images[i].texture != null)
						{
							Images[i].texture.setupMip(-0.5f);
							if(Images[i].Alpha != null)
							{
								Images[i].Alpha.setupMip(-0.5f);
							}
							ImageIDs[i, 0] = Images[i].texture.GetInstanceID();
							// A missing alpha falls back to the white texture's ID, so column 1
							// holds an ID for every image.
							ImageIDs[i, 1] = (Images[i].Alpha != null) ? Images[i].Alpha.GetInstanceID() : Texture2D.whiteTexture.GetInstanceID();
						}
						else
						{
							ImageIDs[i, 0] = Texture2D.whiteTexture.GetInstanceID();
							ImageIDs[i, 1] = Texture2D.whiteTexture.GetInstanceID();
						}
					}
				}
				if (blnUpdateTexture || ImageSizes == null)
				{
					ImageSizes = new float[Images.Count * ImageSize_ofs_Count];
					for (int i = 0; i < Images.Count; i++)
					{
						if (Images[i] != null && Images[i].texture != null)
						{
							ImageSizes[i * ImageSize_ofs_Count + ImageSize_ofs_W] = Images[i].textureRect.width;
							ImageSizes[i * ImageSize_ofs_Count + ImageSize_ofs_H] = Images[i].textureRect.height;
						}
						else
						{
							ImageSizes[i * ImageSize_ofs_Count + ImageSize_ofs_W] = 32;
							ImageSizes[i * ImageSize_ofs_Count + ImageSize_ofs_H] = 32;
						}
					}
				}
				if (blnUpdateTexture || ImageUVs == null)
				{
					ImageUVs = new float[Images.Count * ImageUV_ofs_Count];
					for (int i = 0; i < Images.Count; i++)
					{
						if (Images[i] != null && Images[i].texture != null)
						{
							// UVs are pixel edges times texel size. For example, xMin 64 on a
							// 256-wide texture gives U1 = 64 * (1/256) = 0.25. Images without a
							// texture keep the array's default zeros.
							ImageUVs[i * ImageUV_ofs_Count + ImageUV_ofs_U1] = (Images[i].textureRect.xMin * Images[i].texture.texelSize.x);
							ImageUVs[i * ImageUV_ofs_Count + ImageUV_ofs_U2] = (Images[i].textureRect.xMax * Images[i].texture.texelSize.x);
							ImageUVs[i * ImageUV_ofs_Count + ImageUV_ofs_V1] = (Images[i].textureRect.yMin * Images[i].texture.texelSize.y);
							ImageUVs[i * ImageUV_ofs_Count + ImageUV_ofs_V2] = (Images[i].textureRect.yMax * Images[i].texture.texelSize.y);
						}
					}
				}
				if (blnUpdateTexture || ImagePackOffset == null)
				{
					// Images without a texture keep zero offsets.
					ImagePackOffset = new float[ImagePackOffset_ofs_Count * Images.Count];
					for (int i = 0; i < Images.Count; i++)
					{
						if (Images[i] != null && Images[i].texture != null)
						{
							if (Images[i].packed)
							{
								// Packed sprites recenter the trimmed rect inside the full rect,
								// then apply textureRectOffset and pivot. For example, rect width
								// 100, textureRect width 80, textureRectOffset.x 5 and pivot.x 50
								// give (100 - 80) * 0.5 - 5 + 50 = 55. Y subtracts the pivot
								// instead of adding it.
								ImagePackOffset[i * ImagePackOffset_ofs_Count + ImagePackOffset_ofs_X] = (Images[i].rect.width - Images[i].textureRect.width) * 0.5f - Images[i].textureRectOffset.x + Images[i].pivot.x;
								ImagePackOffset[i * ImagePackOffset_ofs_Count + ImagePackOffset_ofs_Y] = (Images[i].rect.height - Images[i].textureRect.height) * 0.5f - Images[i].textureRectOffset.y - Images[i].pivot.y;
							}
							else
							{
								// Unpacked sprites use the pivot alone, with Y negated as in the
								// packed case.
								ImagePackOffset[i * ImagePackOffset_ofs_Count + ImagePackOffset_ofs_X] = Images[i].pivot.x;
								ImagePackOffset[i * ImagePackOffset_ofs_Count + ImagePackOffset_ofs_Y] = -Images[i].pivot.y;
							}
						}
					}
				}
				if (blnUpdateTexture || ImagesTexture == null)
				{
					ImagesTexture = new Texture[Images.Count, 2];
					for (int i = 0; i < Images.Count; i++)
					{
						if (Images[i] != null && Images[i].texture != null)
						{
							ImagesTexture[i, 0] = Images[i].texture;
							// Column 1 takes the raw alpha field, which may be null, whereas
							// ImageIDs substitutes the white texture.
							ImagesTexture[i, 1] = Images[i].alpha;
						}
						else
						{
							ImagesTexture[i, 0] = Texture2D.whiteTexture;
							ImagesTexture[i, 1] = Texture2D.whiteTexture;
						}

					}
				}
			}


		}



		public float StartTime;
		public float EndTime;
		public bool Looping;
		/// <summary>
		/// Source list for the cache; its indices are the imageindex every GetImage accessor takes.
		/// </summary>
		public List<SpriteWithAlpha> Images = new List<SpriteWithAlpha>();
		public AnimData2DNode[] Nodes;
		public AnimData2DNode[] ParticleNodes;
		public Vector2 size = new Vector2(250, 250);
		[SerializeField]
		public AnimPropertiesDictionary Properties = new AnimPropertiesDictionary();


		public void InitCache()
		{
			cache.Init(Images);
		}

		public void ClearCache()
		{
			cache.Clear();
		}


		/// <summary>
		/// Needs InitCache first, and imageindex must lie within 0 to Images.Count - 1 as of that
		/// call.
		/// </summary>
		public int GetImageID(int imageindex)
		{
			return cache.ImageIDs[imageindex, 0];
		}

		public int GetImageAlphaID(int imageindex)
		{
			return cache.ImageIDs[imageindex, 1];
		}

		/// <summary>
		/// For example, imageindex 3 reads ImageSizes[6] for w and ImageSizes[7] for h.
		/// </summary>
		public void GetImageSize(int imageindex, out float w, out float h)
		{
			w = cache.ImageSizes[imageindex * CacheData.ImageSize_ofs_Count + CacheData.ImageSize_ofs_W];
			h = cache.ImageSizes[imageindex * CacheData.ImageSize_ofs_Count + CacheData.ImageSize_ofs_H];
		}

		/// <summary>
		/// The out parameters run u1, v1, u2, v2, while storage order is U1, U2, V1, V2.
		/// </summary>
		public void GetImageUV(int imageindex, out float u1, out float v1, out float u2, out float v2)
		{
			u1 = cache.ImageUVs[imageindex * CacheData.ImageUV_ofs_Count + CacheData.ImageUV_ofs_U1];
			u2 = cache.ImageUVs[imageindex * CacheData.ImageUV_ofs_Count + CacheData.ImageUV_ofs_U2];
			v1 = cache.ImageUVs[imageindex * CacheData.ImageUV_ofs_Count + CacheData.ImageUV_ofs_V1];
			v2 = cache.ImageUVs[imageindex * CacheData.ImageUV_ofs_Count + CacheData.ImageUV_ofs_V2];
		}

		public void GetImagePackOffset(int imageindex, out float packing_ofsx, out float packing_ofsy)
		{
			packing_ofsx = cache.ImagePackOffset[imageindex * CacheData.ImagePackOffset_ofs_Count + CacheData.ImagePackOffset_ofs_X];
			packing_ofsy = cache.ImagePackOffset[imageindex * CacheData.ImagePackOffset_ofs_Count + CacheData.ImagePackOffset_ofs_Y];
		}

	}



	/// <summary>
	/// Two instances are equal when timeScale and bakedBaseline match, with timeScale compared
	/// exactly as a float.
	/// </summary>
	[System.Serializable]
	public class AnimData2DProperties
	{
		public bool bakedBaseline = false;

		public float timeScale = 1;


		override public bool Equals(System.Object obj)
		{
			AnimData2DProperties other = obj as AnimData2DProperties;
			if (other != null)
				return (other.timeScale == timeScale) &&
					(other.bakedBaseline == bakedBaseline);
			return false;
		}

		override public int GetHashCode()
		{
			// Combines the same two fields Equals uses, so equal instances hash alike.
			return timeScale.GetHashCode() ^ bakedBaseline.GetHashCode();
		}

		/// <summary>
		/// True when a non-null side's Equals says so, or when both are null. A null against a
		/// non-null is false, since Equals on the non-null side rejects null.
		/// </summary>
		public static bool operator ==(AnimData2DProperties left, AnimData2DProperties right)
		{
			return ((!object.ReferenceEquals(left, null) && left.Equals(right))) ||
				((!object.ReferenceEquals(right, null) && right.Equals(left))) ||
				((object.ReferenceEquals(left, null) && object.ReferenceEquals(right, null)));
		}

		/// <summary>
		/// The exact negation of ==, written out with the same null handling.
		/// </summary>
		public static bool operator !=(AnimData2DProperties left, AnimData2DProperties right)
		{
			return ((object.ReferenceEquals(left, null) || !left.Equals(right))) &&
				((object.ReferenceEquals(right, null) || !right.Equals(left))) &&
				((!object.ReferenceEquals(left, null) || !object.ReferenceEquals(right, null)));
		}
	}
}
