/*
 * Driver over a real folder. Every relative path is prefixed with Root, which always ends in '/'.
 * Only FileMode.Create (write, exclusive) and FileMode.Open (read, shared with readers) give a
 * stream. Deletes swallow errors, and find returns paths relative to Root.
 */
using System;
using System.IO;
using UnityEngine;

namespace UnityCommon
{
	public class RawFileSystemDriver : IFileSystemDriver
	{	
		public RawFileSystemDriver(string root)
		{
			// Adds the trailing '/' that getfullPath relies on, so "data" and "data/" give the
			// same Root.
			Root = !root.EndsWith("/") ? string.Format("{0}/", root) : root;
		}
		
		public virtual void update() { }
		
		public bool exists(string file, bool isDir)
		{
			string path = getfullPath(file);
			if(isDir)
				return Directory.Exists(path);
			else
				return File.Exists(path);
		}
		
		public virtual Stream openFile(string file, FileMode mode)
		{
			string path = getfullPath(file);
			
			Stream s = null;
			switch(mode)
			{
				case FileMode.Create: 
				{
					// Creates the parent folder of the target first, so a nested save path such as
					// "profiles/a.dat" can be written without preparing folders.
					int li = path.LastIndexOf('/');
					if(li != -1)
					{
						string folder = path.Substring(0, li);
						if(!Directory.Exists(folder))
						{
							Directory.CreateDirectory(folder);
						}
					}
					
					s = File.Open(path, mode, FileAccess.Write, FileShare.None); 
					break;
				}
				// A missing file throws FileNotFoundException to the caller rather than returning
				// null.
				case FileMode.Open: 
				{
					s = File.Open(path, mode, FileAccess.Read, FileShare.Read); 
					break;
				}
				
				// These modes fall through with s still null, so callers get null instead of a
				// stream.
				case FileMode.Append: 
					break;
				case FileMode.OpenOrCreate: 
					break;
				case FileMode.Truncate: 
					break;
				case FileMode.CreateNew: 
					break;
				default: 
					break;
			}
			
			return s;
		}
		
		public virtual T openAsset<T>(string file) where T : UnityEngine.Object
		{
			return null;
		}
		
		/// <summary>
		/// Errors such as a missing directory or a locked file are swallowed, so a failed delete is
		/// silent.
		/// </summary>
		public void deleteFile(string file)
		{
			try
			{
				string path = getfullPath(file);
				File.Delete(path);
			}
			catch {}
		}
		
		public void deleteDirectory(string file, bool recursive)
		{
			try
			{
				string path = getfullPath(file);
				Directory.Delete(path, recursive);
			}
			catch {}
		}
		
		public string[] find(string root, string pattern, bool recursive)
		{
			try
			{
				// Directory.GetFiles returns full paths, so each result is made relative by
				// removing Root and turning '\' into '/'. Example: with Root "/data/",
				// "/data/sub\x.dat" becomes "sub/x.dat".
				string[] files = Directory.GetFiles(getfullPath(root), pattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly );
				for(int i = 0; i < files.Length; ++i)
				{
					files[i] = files[i].Replace(Root, string.Empty).Replace("\\", "/");
				}
				return files;
			}
			catch(Exception e)
			{
				// Errors such as a missing root folder are logged, and an empty array is returned.
				Debug.LogException(e);
				return new string[] {};
			}
		}
		
		protected string getfullPath(string file)
		{
			return string.Format("{0}{1}", Root, file);
		}
		
        public string Root { get; private set; }
		
		// Equality
		public override bool Equals(object obj)
		{
			// Two drivers are equal when their Roots match exactly, including case.
			RawFileSystemDriver fs = obj as RawFileSystemDriver;
			return fs != null && fs.Root.Equals(Root);
		}

		public override int GetHashCode()
		{
			return Root.GetHashCode();
		}
	}
}
