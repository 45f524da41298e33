/*
 * Draws a "Dump" button and, when it is pressed, writes a CSV listing of loaded textures to
 * loaded_textures.csv under Application.persistentDataPath. It first gathers every loaded
 * Texture2D and Sprite. It then drops textures whose name matches a packed sprite's name. Finally
 * it writes one row per remaining texture.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class DumpTextures : MonoBehaviour
{

	private void OnGUI()
	{
		if (GUI.Button( new Rect(0,0,100,50), "Dump"))
		{
			Texture2D[] all_textures = Resources.FindObjectsOfTypeAll<Texture2D>();
			Sprite[] all_sprites = Resources.FindObjectsOfTypeAll<Sprite>();

			// build a list of all textures used by sprites
			List<Texture2D> sprite_textures = new List<Texture2D>();

			foreach (Sprite sprite in all_sprites)
				if (sprite.packed)
				{
					// Array.Find returns the first texture whose name equals the sprite name
					// exactly, or null if there is none.
					Texture2D texture = System.Array.Find( all_textures, (x) => { return x.name.CompareTo( sprite.name) == 0; });
					if (texture != null && !sprite_textures.Contains( texture))
						sprite_textures.Add( texture);
				}


			// build a filtered list of textures
			List<Texture2D> filtered_textures = new List<Texture2D>();
			foreach (Texture2D texture in all_textures)
			{
				if (!sprite_textures.Contains( texture))
					filtered_textures.Add( texture);
			}


			// FileMode.Create replaces any earlier dump with the same name.
			using( var stream = new FileStream( string.Format( "{0}/loaded_textures.csv", Application.persistentDataPath), FileMode.Create, FileAccess.Write, FileShare.None))
			{
				using( var sw = new StreamWriter( stream))
				{
					for (int x = 0; x < filtered_textures.Count; x++)
					{
						Texture2D texture = filtered_textures[x];
						// The skip happens after indexing, so the written indices can have gaps:
						// if item 1 is skipped, the rows read 0 and 2.
						if (texture.name.Contains( "-fmt"))
							continue;

						// Row columns are index, width, height, format name, texture name and the
						// format's integer value.
						sw.WriteLine( string.Format ("texture,{0},{1},{2},{3},{4},{5}",
							x, texture.width, texture.height, texture.format, texture.name, (int) texture.format));
					}
				}
			}
		}
	}
}
