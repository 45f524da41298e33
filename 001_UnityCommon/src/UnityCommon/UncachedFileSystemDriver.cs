using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;

namespace UnityCommon
{
	/// <summary>
	/// Raw driver for the "cache" file system. It records the full path of each file opened through
	/// it in noBackupFlags_, and update clears that list each time it runs.
	/// </summary>
	public class UncachedFileSystemDriver : RawFileSystemDriver
	{
	    List<string> noBackupFlags_ = new List<string>();

		public UncachedFileSystemDriver(string root) 
		 : base(root)
		{
		}
		
		public override void update() { noBackupFlags_.Clear(); }

		public override Stream openFile(string file, FileMode mode)
		{
			var path = getfullPath(file);
			// The Contains check keeps each path in the list only once between updates.
			if(!noBackupFlags_.Contains(path))
				noBackupFlags_.Add(path);

			return base.openFile(file, mode);
		}
		
		public override T openAsset<T>(string file)
		{
			return null;
		}
	}
}
