/*
 * Static registry that maps aliases to FileSystem objects and routes "alias:path" locations to
 * them, with "file" as the alias when none is given. All registry and monitor access is serialized
 * on fileSystemLock. Creating or opening-or-creating a file first calls the monitors registered
 * for it and can refuse the open when free space is low. The save and load helpers on top of
 * OpenFile write LZ4 data behind a "SMPL" header. When loading, they tell "COMP" (encrypted),
 * "SMPL" and headerless raw files apart.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

using LZ4;
using UnityCommon.Util;


namespace UnityCommon
{

	// virtual file system
	public static class VFS
	{

		public delegate void FileMonitor(string file);
        public delegate void LowSpaceDelegate(long remaining);
        public static event LowSpaceDelegate OnLowSpace;
		
		/// <summary>
		/// The "file" file system built by the static constructor, exposed for direct use.
		/// </summary>
		public static FileSystem Default { get; set; }

        /// <summary>
        /// When above zero, creating files is checked against free disk space. Zero or less turns
        /// the check off.
        /// </summary>
        public static long ReservedSpaceMB { get; set; }

		/// <summary>
		/// Static field initializers run before this body, so fileSystemLock and allSystems_
		/// already exist here. The "file" system reads from the streaming assets folder and then
		/// from Resources. The "save" and "cache" systems each cover both the legacy and the
		/// current save folder. Update is registered with StaticUpdater so that drivers get a
		/// regular update call.
		/// </summary>
		static VFS()
		{
			lock(fileSystemLock)
			{
				fileSystems_ = new Dictionary<string, FileSystem>();
				fileMonitors_ = new Dictionary<string, List<FileMonitor>>();
			}
			
			// Default
			Default = new FileSystem();
			Default.addDriver(new RawFileSystemDriver(Utils.GetResourceDir()));
			Default.addDriver(new AssetBundleSystemDriver(string.Empty));
			AddFileSystem(DEFAULT_SYSTEM, Default);
			
			// Save
			FileSystem profs = new FileSystem();
			profs.addDriver(new RawFileSystemDriver(Utils.GetSavePath(string.Empty, false, true)));
			profs.addDriver(new RawFileSystemDriver(Utils.GetSavePath(string.Empty, false, false)));
			AddFileSystem("save", profs);
			
			// Save temp
			FileSystem cachedprof = new FileSystem();
			cachedprof.addDriver(new UncachedFileSystemDriver(Utils.GetSavePath(string.Empty, false, true)));
			cachedprof.addDriver(new UncachedFileSystemDriver(Utils.GetSavePath(string.Empty, false, false)));
			AddFileSystem("cache", cachedprof);
			

			StaticUpdater.Add("VFS", Update);
		}
		
		public static void Update()
		{
			lock(fileSystemLock)
			{
				// Calls update on every registered FileSystem in order of registration.
				for(int i = 0; i < allSystems_.Count; ++i)
				{
					allSystems_[i].update();
				}
            }
		}
		
		public static void AddFileSystem(string alias, FileSystem fs)
		{
			lock(fileSystemLock)
			{
	 			// Assigning by key replaces an earlier file system under the same alias.
	 			fileSystems_[alias] = fs;
				allSystems_.Add(fs);
			}
		}
		
        public static FileSystem GetFileSystem(string alias, bool ignoreError = false)
        {
            lock (fileSystemLock)
            {
                // An unknown alias returns null here, while OpenAsset, DeleteFile, DeleteDirectory
                // and Exists throw KeyNotFoundException for one.
                if (!fileSystems_.ContainsKey(alias))
                    return null;
                return fileSystems_[alias];
            }
        }
		
		public static void RemoveFileSystem(string alias)
		{
			lock(fileSystemLock)
			{
				// Throws KeyNotFoundException when the alias is not registered.
				allSystems_.Remove(fileSystems_[alias]);
				fileSystems_.Remove(alias);
			}
		}
		
		public static void RemoveFileSystem(FileSystem fs)
		{
			lock(fileSystemLock)
			{
				foreach(KeyValuePair<string, FileSystem> kp in fileSystems_)
				{
					// Removes only the first alias found for fs, then returns at once, because
					// changing fileSystems_ while enumerating it would break the foreach.
					if(kp.Value == fs)
					{
						allSystems_.Remove(fs);
						fileSystems_.Remove(kp.Key);
						return;
					}
				}
			}
		}
		
		// VFS api
		public static void SplitLocation(string location, out string alias, out string path)
		{
			// Splits at the first ':'. Example: "save:profiles/a.dat" gives alias "save" and path
			// "profiles/a.dat", and "ui/menu" gives "file" and "ui/menu".
			int si = location.IndexOf(':');
			alias = si != -1 ? location.Substring(0, si) : DEFAULT_SYSTEM;
			path = si != -1 ? location.Substring(si + 1) : location;
		}
		
		public static Stream OpenFile(string location, FileMode mode = FileMode.Open)
		{
			string alias, path;
			SplitLocation(location, out alias, out path);
			
			lock(fileSystemLock)
			{
				// An unknown alias returns null, and callers must handle a null stream.
				if(!fileSystems_.ContainsKey(alias))
				{
					return null;
				}
				
				// trigger file monitor
				if (mode == FileMode.Create || mode == FileMode.OpenOrCreate)
				{
					// Monitors registered under the full location are tried first. For the default
					// system, monitors registered under the bare path also fire, so one registered
					// as "config.txt" fires for both "config.txt" and "file:config.txt". They run
					// before the file is opened, while the lock is held.
					if (fileMonitors_.ContainsKey(location))
					{
						foreach (FileMonitor fm in fileMonitors_[location])
						{
							fm(location);
						}
					}
					else if (alias.Equals(VFS.DEFAULT_SYSTEM) && fileMonitors_.ContainsKey(path))
					{
						foreach (FileMonitor fm in fileMonitors_[path])
						{
							fm(path);
						}
					}

                    if (mode == FileMode.Create || mode == FileMode.OpenOrCreate)
                    {
                        if (VFS.ReservedSpaceMB > 0)
                        {
                            // Uses the smaller of the two free-space readings from
                            // VFSTools.freeDiskSpace.
                            long freeSpace = Math.Min(VFSTools.freeDiskSpace(false), VFSTools.freeDiskSpace(true));
                            if (freeSpace < VFS.ReservedSpaceMB)
                            {
                                // The open is refused with null only when a handler is subscribed,
                                // and that handler receives the free-space figure.
                                if (OnLowSpace != null)
                                {
                                    OnLowSpace(freeSpace);
                                    return null;
                                }
                            }
                        }
                    }
                }
                // Which driver handles the path is up to FileSystem.openFile.
                return fileSystems_[alias].openFile(path, mode);
			}
		}
		
		public static T OpenAsset<T>(string location) where T : UnityEngine.Object
		{
            string alias, path;
			SplitLocation(location, out alias, out path);
			
			lock(fileSystemLock)
			{
				return fileSystems_[alias].openAsset<T>(path);
			}
		}
		
		public static void DeleteFile(string location)
		{
			string alias, path;
			SplitLocation(location, out alias, out path);
			
			lock(fileSystemLock)
			{
				fileSystems_[alias].deleteFile(path);
			}
		}
		
		public static void DeleteDirectory(string location, bool recursive = false)
		{
			string alias, path;
			SplitLocation(location, out alias, out path);
			
			lock(fileSystemLock)
			{
				fileSystems_[alias].deleteDirectory(path, recursive);
			}
		}
		
		public static bool Exists(string location, bool isDir = false)
		{
			string alias, path;
			SplitLocation(location, out alias, out path);
			
			lock(fileSystemLock)
			{
				return fileSystems_[alias].exists(path, isDir);
			}
		}
		
		/// <summary>
		/// A null or empty alias means "file". Each result is prefixed with "alias:", so it can be
		/// passed straight back to OpenFile or Exists.
		/// </summary>
		public static string[] find(string alias, string root, string pattern, bool recursive)
		{
			lock(VFS.fileSystemLock)
			{
				if (alias == null || alias.Equals(string.Empty))
					alias = DEFAULT_SYSTEM;
				var retval = fileSystems_[alias].find(root, pattern, recursive);
				for (int i = 0; i < retval.Length; ++i)
					retval[i] = string.Format("{0}:{1}", alias, retval[i]);
				return retval;
			}
		}
		
		/// <summary>
		/// Returns the monitor's index in the list for file, which RemoveMonitor takes. The key
		/// must match the location as passed to OpenFile.
		/// </summary>
		public static int AddMonitor(string file, FileMonitor monitor)
		{
			lock(fileSystemLock)
			{
				if (!fileMonitors_.ContainsKey(file))
				{
					fileMonitors_[file] = new List<FileMonitor>();
				}
				var monitorList = fileMonitors_[file];
				monitorList.Add(monitor);
				return monitorList.Count - 1;
			}
		}

		public static void RemoveMonitor(string file, int index)
		{
			lock(fileSystemLock)
			{
				if (!fileMonitors_.ContainsKey(file))
				{
					return;
				}
				var monitorList = fileMonitors_[file];
                // RemoveAt shifts later entries down, so an index returned earlier by AddMonitor
                // can then point at a different monitor. A negative index throws.
                if (index < monitorList.Count)
                {
                    monitorList.RemoveAt(index);
                }
			}
		}
		
		public static string CreateFilePath(string fsAlias, string folder, string file)
		{
			// Example: ("save", "profiles", "a.dat") gives "save:profiles/a.dat". A null or empty
			// folder gives "save:a.dat".
			return string.IsNullOrEmpty(folder) ? string.Format("{0}:{1}", fsAlias, file) : string.Format("{0}:{1}/{2}", fsAlias, folder, file);	
		}

        /// <summary>
        /// Convenience form that drops the exception. Failures are still logged.
        /// </summary>
        public static void SaveBytesToFile(string fsAlias, string folderName, string fileName, byte[] data)
        {
            System.Exception e;
            SaveBytesToFile(fsAlias, folderName, fileName, data, out e);
        }
		
        /// <summary>
        /// Save the data to a new file, LZ4-compressed behind a header.
        /// </summary>
        public static void SaveBytesToFile(string fsAlias, string folderName, string fileName, byte[] data, out System.Exception exception)
        {
            // A null data returns with exception left null and writes nothing.
            exception = null;
            if (data == null)
            {
                return;
            }
            try
            {
                // If OpenFile returns null (unknown alias or low space), BinaryWriter throws
                // ArgumentNullException. It lands in the catch, so the failure is reported through
                // exception.
                using (System.IO.Stream stream = OpenFile(CreateFilePath(fsAlias, folderName, fileName), FileMode.Create))
                {
                    using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream))
                    {
                        // Layout: 4 ASCII bytes "SMPL", the uncompressed length as a 32-bit int,
                        // then the LZ4 block. LoadBytesFromFile relies on this 8-byte prefix.
                        writer.Write(SMPL_HEADER);
                        writer.Write(data.Length);

                        data = LZ4Codec.Encode(data, 0, data.Length);
                        writer.Write(data);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                exception = e;
            }
        }

        /// <summary>
        /// Load the data from a file that was formatted RAW or with an LZ4 header. 
        /// </summary>
        public static byte[] LoadBytesFromFile(string fsAlias, string folderName, string fileName)
        {
            // A null stream from OpenFile skips reading, and data stays null.
            byte[] data = null;

            using (System.IO.Stream stream = OpenFile(CreateFilePath(fsAlias, folderName, fileName), FileMode.Open))
            {
                try
                {
                    if (stream != null)
                    {
                        using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream))
                        {
                            // A file shorter than 4 bytes yields a shorter array. The indexing
                            // below then throws, and the catch returns null.
                            byte[] header = reader.ReadBytes(4);

                            if (header[0] == COMP_HEADER[0] && header[1] == COMP_HEADER[1] && header[2] == COMP_HEADER[2] && header[3] == COMP_HEADER[3])
                            {
                                int size = reader.ReadInt32();
                                // Everything after the 8-byte prefix is the payload.
                                byte[] compBytes = reader.ReadBytes(((int)reader.BaseStream.Length) - 8);
                                // "COMP" files are decrypted and decompressed to size bytes. The
                                // IV argument is folderName padded with '0' to at least 8
                                // characters, so such files can only be read with the same folder
                                // name. A null folderName throws and ends as null.
                                compBytes = AESEncrypter.Lz4Decrypt(size, compBytes, SAVE_PASSWORD, folderName.PadRight(8, '0'));
                                
                                data = compBytes;
                            }
                            else if (header[0] == SMPL_HEADER[0] && header[1] == SMPL_HEADER[1] && header[2] == SMPL_HEADER[2] && header[3] == SMPL_HEADER[3])
                            {
                                int size = reader.ReadInt32();
                                byte[] compBytes = reader.ReadBytes(((int)reader.BaseStream.Length) - 8);
                                compBytes = LZ4Codec.Decode(compBytes, 0, compBytes.Length, size);

                                data = compBytes;
                            }
                            else
                            {
                                // With no known header the whole file, including the 4 bytes just
                                // read, is returned unchanged.
                                reader.BaseStream.Seek(0, SeekOrigin.Begin);
                                using (System.IO.BinaryReader fullReader = new System.IO.BinaryReader(reader.BaseStream))
                                {
                                    data = fullReader.ReadBytes((int)reader.BaseStream.Length);
                                }
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // Any read or decode failure is logged and turned into null.
                    Debug.LogException(e);
                    return null;
                }
            }
            return data;
        }

        public static void SaveStringToFile(string fsAlias, string folderName, string fileName, string data)
        {
            System.Exception e;
            SaveStringToFile(fsAlias, folderName, fileName, data, out e);
        }

        public static void SaveStringToFile(string fsAlias, string folderName, string fileName, string data, out System.Exception exception)
        {
            // Stored as UTF-8 without a byte-order mark. A null string throws
            // ArgumentNullException here, before any file is touched.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(data);
            SaveBytesToFile(fsAlias, folderName, fileName, bytes, out exception);
        }

        public static string LoadStringFromFile(string fsAlias, string folderName, string fileName)
        {
            byte[] data = LoadBytesFromFile(fsAlias, folderName, fileName);
            // A missing, unreadable or empty file all give null rather than an empty string.
            if (data == null || data.Length == 0)
            {
                return null;
            }
            return System.Text.Encoding.UTF8.GetString(data);
        }
		
		/// <summary>
		/// Alias used when a location has no "alias:" prefix.
		/// </summary>
		public const string DEFAULT_SYSTEM = "file";
        private static string SAVE_PASSWORD = "YOUR_SAVE_PASSWORD";
		private static readonly byte[] COMP_HEADER = Encoding.ASCII.GetBytes("COMP");
        private static readonly byte[] SMPL_HEADER = Encoding.ASCII.GetBytes("SMPL");
		
		// Filesystems
		static object fileSystemLock = new object();
		/// <summary>
		/// Alias to file system. It is written only under fileSystemLock.
		/// </summary>
		static Dictionary<string, FileSystem> fileSystems_;
		/// <summary>
		/// Location or path to the monitors to call when that file is created.
		/// </summary>
		static Dictionary<string, List<FileMonitor>> fileMonitors_;
		/// <summary>
		/// Every file system ever added, in order, so that Update reaches each one.
		/// </summary>
		static List<FileSystem> allSystems_ = new List<FileSystem>();
	}
}
