/*
 * Small jobs shared by the menus: loading a sprite reference into an image, and copying a shipped
 * database into persistent data.
 */
using System.Collections;
using System.IO;
using DLC;
using UnityEngine;
using UnityEngine.UI;

public static class Helpers
{
    /// <summary>
    /// Loads the sprite through the DLC and shows it, fading the image back in. Nothing happens
    /// once owner is destroyed.
    /// </summary>
    public static void LoadRef(Image image, SpriteRef spriteRef, Component owner)
    {
        if (image == null || !spriteRef)
            return;
        GlobalLookupManager.Instance.LoadObjectAsync(spriteRef).ManagedWait(owner, (objref, sprite) =>
        {
            if (image == null || sprite == null)
                return;
            image.sprite = sprite;
            image.CrossFadeAlpha(1f, 0.25f, false);
        });
    }

    /// <summary>
    /// Copies the database at sourcePath (a streaming-assets URL) to persistentDataPath/name.
    /// </summary>
    public static IEnumerator CopyDBToPersistentData(string name, string sourcePath)
    {
        using (WWW www = new WWW(sourcePath))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogErrorFormat("Copying {0} failed: {1}", name, www.error);
                yield break;
            }
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, name), www.bytes);
        }
    }
}
