using System.Collections.Generic;
using UnityEngine;

namespace UnityCommon.Anim2D
{
	/// <summary>
	/// One material per distinct MaterialProperties, counted by its users. The texture goes to
	/// _MainTex, the separate alpha texture to _AlphaTex and the colour to _Color; a render
	/// queue of 0 keeps the shader's own.
	/// </summary>
	public static class Anim2DMaterialCache
	{
		private class Entry
		{
			public MaterialProperties properties;
			public int users;
		}

		private static readonly Dictionary<MaterialProperties, Material> materials = new Dictionary<MaterialProperties, Material>();
		private static readonly Dictionary<Material, Entry> entries = new Dictionary<Material, Entry>();

		public static Material CreateMaterial(MaterialProperties properties)
		{
			Material material;
			if (!materials.TryGetValue(properties, out material))
			{
				material = new Material(properties.shader);
				material.mainTexture = properties.texture;
				material.SetTexture("_AlphaTex", properties.alpha);
				material.color = properties.color;
				if (properties.renderQueue != 0)
				{
					material.renderQueue = properties.renderQueue;
				}
				materials[properties] = material;
				entries[material] = new Entry { properties = properties };
			}
			entries[material].users++;
			return material;
		}

		/// <summary>
		/// Materials the cache did not make are ignored. The last return of a material drops it
		/// from the cache, and destroys it when destroy is set.
		/// </summary>
		public static void ReturnMaterial(Material material, bool destroy)
		{
			Entry entry;
			if (ReferenceEquals(material, null) || !entries.TryGetValue(material, out entry) || --entry.users > 0)
			{
				return;
			}
			entries.Remove(material);
			materials.Remove(entry.properties);
			if (destroy)
			{
				Object.Destroy(material);
			}
		}
	}
}
