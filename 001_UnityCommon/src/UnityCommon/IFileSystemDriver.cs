/*
 * Contract that each storage layer implements so FileSystem can stack it; exists decides which
 * layer serves a read.
 */
using System.IO;

namespace UnityCommon
{
	public interface IFileSystemDriver
	{
		bool exists(string file, bool isDir);
		Stream openFile(string file, FileMode mode);
		T openAsset<T>(string file) where T : UnityEngine.Object;
		void deleteFile(string file);
		void deleteDirectory(string file, bool recursive = false);
		void update();
		string[] find(string root, string pattern, bool recursive);
	}
}
