// Stand-in for the Android helper class com.rentalia.VFSTools.VFSTools: save folders and disk space.
using System.IO;

namespace com.rentalia.VFSTools
{
    public static class VFSTools
    {
        public static string getSaveDir(android.app.Activity activity, bool external)
        {
            return external ? UnityEngine.Application.persistentDataPath : activity.getFilesDir();
        }

        public static long freeDiskSpace(bool external)
        {
            return new DriveInfo(Path.GetFullPath(UnityEngine.Application.persistentDataPath)).AvailableFreeSpace;
        }

        public static long totalDiskSpace(bool external)
        {
            return new DriveInfo(Path.GetFullPath(UnityEngine.Application.persistentDataPath)).TotalSize;
        }
    }
}
