/*
 * Stacks storage drivers into one view in which later-added drivers shadow earlier ones. Reads and
 * asset loads go to the newest driver that reports the file, and writes go only to the newest
 * driver. Deletes and updates reach every driver. Every public method holds the same lock around
 * the driver list for its whole run, including while driver calls execute.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace UnityCommon
{
	public class FileSystem
	{
		public FileSystem()
		{ }

		// add a driver to the file system
		public void addDriver(IFileSystemDriver driver)
		{
			lock (driversLock)
			{
				drivers_.Add(driver);
			}
		}

		// remove a driver from the file system
		public void removeDriver(IFileSystemDriver driver)
		{
			lock (driversLock)
			{
				drivers_.Remove(driver);
			}
		}

		// opens a file for read or write access
		public Stream openFile(string file, FileMode mode)
		{
			lock (driversLock)
			{
				switch (mode)
				{
					// Open searches newest-first, and a file that no driver has yields null,
					// because this branch never falls through to a write driver.
					case (FileMode.Open): // read-only
					{
						// reverse order
						for (int i = drivers_.Count - 1; i >= 0; i--)
						{
							IFileSystemDriver driver = drivers_[i];
							if (driver.exists(file, false))
							{
								return driver.openFile(file, mode);
							}
						}
						break;
					}

					// OpenOrCreate, Create, CreateNew, Truncate and Append land here, and with an
					// empty driver list they return null.
					default:
						// only the last driver ever gets read/write access
						if (drivers_.Count > 0)
							return drivers_[drivers_.Count - 1].openFile(file, mode);
						break;
				}
			}

			return null;
		}

		// loads an asset from the last driver that has it
		public T openAsset<T>(string file) where T : UnityEngine.Object
		{
			lock (driversLock)
			{
				// reverse order
				for (int i = drivers_.Count - 1; i >= 0; i--)
				{
					IFileSystemDriver driver = drivers_[i];
					if (driver.exists(file, false))
					{
						return driver.openAsset<T>(file);
					}
				}
			}
			return null;
		}

		/** delete a file */
		public void deleteFile(string file)
		{
			lock (driversLock)
			{
				// everyone should delete it 
				foreach (IFileSystemDriver driver in drivers_)
				{
					driver.deleteFile(file);
				}
			}
		}

		public void deleteDirectory(string file, bool recursive = false)
		{
			lock (driversLock)
			{
				// everyone should delete a directory
				foreach (IFileSystemDriver driver in drivers_)
				{
					driver.deleteDirectory(file, recursive);
				}
			}
		}

		/** returns true if a file exists */
		public bool exists(string file, bool isDir)
		{
			lock (driversLock)
			{
				// Returns true if any driver has the entry, and every driver is still queried even
				// after a hit.
				bool found = false;

				foreach (IFileSystemDriver driver in drivers_)
				{
					found |= driver.exists(file, isDir);
				}

				return found;
			}
		}

		/** return true if this driver is in our list */
		public bool contains(IFileSystemDriver driver)
		{
			lock (driversLock)
			{
				return drivers_.Contains(driver);
			}
		}

		/** find all the files rooted at path */
		public string[] find(string root, string pattern, bool recursive)
		{
			lock (driversLock)
			{
				List<string> output = new List<string>();

				// The newest driver is walked first, so its paths come first in the result, and
				// paths repeated by older drivers are dropped; List.Contains makes this quadratic
				// in the number of files.
				for (int i = drivers_.Count - 1; i >= 0; i--)
				{
					IFileSystemDriver driver = drivers_[i];

					string[] files = driver.find(root, pattern, recursive);

					for (int j = 0; j < files.Length; j++)
					{
						if (output.Contains(files[j]))
							continue;

						output.Add(files[j]);
					}
				}

				return output.ToArray();
			}
		}

		/** update if necessary */
		public void update()
		{
			lock (driversLock)
			{
				// Updates run oldest-first, the opposite order to the lookups.
				for (int i = 0; i < drivers_.Count; i++)
				{
					drivers_[i].update();
				}
			}
		}

		private object driversLock = new object();
		/// <summary>
		/// Index order is priority: the last driver added wins lookups and is the only target for
		/// writes.
		/// </summary>
		private List<IFileSystemDriver> drivers_ = new List<IFileSystemDriver>();
	}
}
