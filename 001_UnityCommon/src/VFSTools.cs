/*
 * Bridges to a Java helper class on Android through JNI to get disk space and save-folder paths.
 * Each public method goes through callAndroidFunction, which creates the class handle on first use
 * and calls a static method by name. Java and managed exceptions are logged rather than rethrown,
 * so on failure the caller gets the type's default.
 */
using UnityEngine;


public class VFSTools
{
    public static long totalDiskSpace(bool external = false)
    {
        return callAndroidFunction<long>("totalDiskSpace", new object[] { external });
    }

    public static long freeDiskSpace(bool external = false)
    {
        return callAndroidFunction<long>("freeDiskSpace", new object[] { external });

    }

    public static string getSaveDir(bool external = false)
    {
        // getSaveDir passes the current Unity activity to the Java method as its first argument,
        // ahead of the external flag.
        using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (var activity = up.GetStatic<AndroidJavaObject>("currentActivity"))
            return callAndroidFunction<string>("getSaveDir", new object[]{ activity, external });
    }

    public static string getPublicDir()
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        return callAndroidFunction<string>("getPublicDir", new object[] { });
    }

    /// <summary>
    /// Created on the first call and reused by every later call.
    /// </summary>
    static AndroidJavaClass class_;
    static void initAndroid()
    {
        class_ = new AndroidJavaClass("com.rentalia.VFSTools.VFSTools");
    }
    static void callAndroidVoidFunction(string function, object[] args)
    {
        if (class_ == null)
            initAndroid();

        if (class_ == null)
            return;

        Debug.Log("callAndroidVoidFunction:" + function);

        try
        {
            class_.CallStatic(function, args);
            // A Java exception does not surface as a C# exception here, so it is checked for
            // explicitly and described to the log.
            var exc = AndroidJNI.ExceptionOccurred();
            if (exc != System.IntPtr.Zero)
            {
                Debug.LogError("EXCEPTION");
                AndroidJNI.ExceptionDescribe();
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    static T callAndroidFunction<T>(string function, object[] args)
    {
        if (class_ == null)
            initAndroid();

        // This default is returned when the class is missing or the call throws, which gives 0 for
        // the space queries and null for the paths.
        T ret = default(T);

        if (class_ == null)
            return ret;

        try
        {
            ret = class_.CallStatic<T>(function, args);
            // If the Java method threw, ret may still hold its default; the pending exception is
            // only described to the log.
            var exc = AndroidJNI.ExceptionOccurred();
            if (exc != System.IntPtr.Zero)
            {
                Debug.LogError("EXCEPTION");
                AndroidJNI.ExceptionDescribe();
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
        }
        return ret;
    }
}
