// Stand-in for the Android player activity (com.unity3d.player.UnityPlayer.currentActivity) and
// the parts of the Android context the code asks for.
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
