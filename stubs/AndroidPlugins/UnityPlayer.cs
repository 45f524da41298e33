// Stand-in for the Android player activity (com.unity3d.player.UnityPlayer.currentActivity) and
// the parts of the Android context the code asks for: files folder, content resolver, and the
// package manager answering the app's own package (versionName is UnityEngine.Application.version,
// versionCode is Activity.VersionCode).
using System.IO;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        public static readonly android.app.Activity currentActivity = new android.app.Activity();
    }
}

namespace android.app
{
    public class Activity
    {
        /// <summary>The installed app's package name (a setting).</summary>
        public static string PackageName = "com.example.app";
        /// <summary>The installed app's build number (a setting).</summary>
        public static int VersionCode = 1;

        public string getPackageName() { return PackageName; }
        public android.content.pm.PackageManager getPackageManager() { return new android.content.pm.PackageManager(); }
        public android.content.ContentResolver getContentResolver() { return new android.content.ContentResolver(); }
        public Activity getApplicationContext() { return this; }

        /// <summary>The app's internal files folder: "files" under the persistent data folder.</summary>
        public string getFilesDir()
        {
            var dir = Path.Combine(UnityEngine.Application.persistentDataPath, "files");
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}

namespace android.content
{
    public class ContentResolver { }
}

namespace android.content.pm
{
    public class PackageInfo
    {
        public string packageName, versionName;
        public int versionCode;
    }

    public class PackageManager
    {
        public PackageInfo getPackageInfo(string packageName, int flags)
        {
            return new PackageInfo { packageName = packageName, versionName = UnityEngine.Application.version, versionCode = android.app.Activity.VersionCode };
        }
    }
}
