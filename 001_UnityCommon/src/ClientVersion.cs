/*
 * Reads the app's Android version name and version code through JNI calls on the current Unity
 * activity. It also exposes a revision number stored in a ScriptableObject, which is loaded once
 * from Resources and cached in a static field.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityCommon;

[HideMonoScript]
public class ClientVersion : ScriptableObject
{
    static ClientVersion instance;
    const string VERSION_FILE = "version";

    [SVNRevision]
    public int revision;

    public static string GetClientVersionString()
    {
		// Walks from UnityPlayer.currentActivity to its PackageManager and requests this package's
		// info with flags 0; every Java reference is disposed before returning.
		var up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var ca = up.GetStatic<AndroidJavaObject>("currentActivity");

		var packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
		var packageName = ca.Call<AndroidJavaObject>("getPackageName");

		var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", new object[] {packageName, 0});
		var versionName = packageInfo.Get<string>("versionName");

		packageInfo.Dispose();
		packageName.Dispose();
		packageManager.Dispose();
		ca.Dispose();
		up.Dispose();

		return versionName;

    }
    public static string GetClientBuild()
    {
		var up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var ca = up.GetStatic<AndroidJavaObject>("currentActivity");

		var packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
		var packageName = ca.Call<AndroidJavaObject>("getPackageName");

		var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", new object[] {packageName, 0});
		var code = packageInfo.Get<int>("versionCode");

		packageInfo.Dispose();
		packageName.Dispose();
		packageManager.Dispose();
		ca.Dispose();
		up.Dispose();

		// The integer versionCode is returned as its text, so 42 becomes "42".
		return string.Format("{0}", code);
    }

    public static ClientVersion Instance
    {
        get
        {
            // If Resources.Load finds no asset, the field stays null, so every later access
            // retries the load and Revision throws a NullReferenceException.
            if (object.ReferenceEquals(instance, null))
            {
                instance = Resources.Load<ClientVersion>(VERSION_FILE);
            }
            return instance;
        }
    }

    public static int Revision
    {
        get
        {
            return Instance.revision;
        }
    }
}
