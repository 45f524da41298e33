/*
 * Read-only driver that serves Unity assets. They come from an AssetBundle when the constructor is
 * given a bundle path, and from Resources otherwise. It cannot open, delete or list files: those
 * members return null, do nothing or return an empty array.
 */
using System.IO;

using UnityEngine;

using UnityCommon.Util;

namespace UnityCommon
{
	public class AssetBundleSystemDriver : IFileSystemDriver
	{

		public AssetBundleSystemDriver(string bundlePath)
		{
			// A null path is stored as empty, so Root is never null.
			Root = !string.IsNullOrEmpty(bundlePath) ? bundlePath : string.Empty;
			
			if(!string.IsNullOrEmpty(Root))
			{
				// Loads the bundle with cache version 1 and waits for it before reading assetBundle.
				// With an empty path no bundle is loaded, and every lookup goes through Resources.
				using (WWW www = WWW.LoadFromCacheOrDownload(bundlePath, 1))
				{
					while (!www.isDone) {}
					bundle_ = www.assetBundle;
				}
			}
		}

		public virtual void update() {}
		
		/// <summary>
		/// isDir is ignored. Without a bundle this loads the asset just to test that it exists.
		/// </summary>
		public bool exists(string file, bool isDir)
		{	
			if(bundle_ != null)
			{
				return bundle_.Contains(file);
			}
			return Resources.Load(file) != null;
		}
		
		public virtual Stream openFile(string file, FileMode mode)
		{
			return null;
		}
		
		/// <summary>
		/// Returns null when the asset is missing or is not of type T.
		/// </summary>
		public virtual T openAsset<T>(string file) where T : Object
		{
            if (bundle_ != null)
            {
                return bundle_.LoadAsset(file, typeof(T)) as T;
            }
            return Resources.Load<T>(file);
		}
		
		public void deleteFile(string file) {}
		
		public void deleteDirectory(string file, bool recursive) {}
		
		public string[] find(string root, string pattern, bool recursive) { return new string[] {}; }

        public string Root { get; private set; }


        private AssetBundle bundle_;
    }
}
