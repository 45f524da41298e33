/*
 * Reads device identity and description strings on Android. Some values come through Unity's
 * low-level JNI calls into static methods of a Java helper class, and others through
 * AndroidJavaClass calls on the current activity and platform services. Each JNI reader follows
 * the same steps: find the class, swap the found local reference for a new one, look up the static
 * method by its JNI signature, call it, and delete the local references it made. The advertising
 * ID and Android ID readers catch any exception and return an empty string. The JNI readers have
 * no such guard.
 */
using UnityEngine;

public class Device
{
    public Device ()
    {
    }

    /// <summary>
    /// Unity's own identifier from SystemInfo; no Java call is made here.
    /// </summary>
    public static string getDeviceId ()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// The signature "(Landroid/content/Context;)Ljava/lang/String;" means the helper takes one
    /// Context and returns a String. The application context is fetched from the current activity
    /// and passed as that argument.
    /// </summary>
    public static string getAuthDeviceId ()
    {
        System.IntPtr class_DeviceInfo = AndroidJNI.FindClass ("com/rentalia/deviceinfo/DeviceInfo");

        // The found class reference is duplicated with NewLocalRef and the original is deleted.
        // This leaves class_DeviceInfo as the single local reference, which is deleted once the
        // call returns.
        System.IntPtr found_DeviceInfo = class_DeviceInfo;
        class_DeviceInfo = AndroidJNI.NewLocalRef(class_DeviceInfo);            
        AndroidJNI.DeleteLocalRef(found_DeviceInfo);

        System.IntPtr methodID_getDeviceId = AndroidJNI.GetStaticMethodID(class_DeviceInfo, "getDeviceId", "(Landroid/content/Context;)Ljava/lang/String;");
                
        AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activityObject = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject applicationObject = activityObject.Call<AndroidJavaObject>("getApplicationContext");
        
        // JNI arguments travel in a jvalue array. Field l carries an object reference, here the
        // raw pointer of the application context.
        jvalue[] passThru = new jvalue[1];
        passThru[0].l = applicationObject.GetRawObject();
        string deviceId = AndroidJNI.CallStaticStringMethod(class_DeviceInfo, methodID_getDeviceId, passThru);
        AndroidJNI.DeleteLocalRef(class_DeviceInfo);
        return deviceId;
    }

    public static string getDeviceType ()
    {
        return "android";
    }

    public static string GetDetailedDeviceInfo ()
    {
        return getDetailedAndroidInfo ();
    }

    /// <summary>
    /// Returns the platform advertising ID, or an empty string when the lookup throws.
    /// </summary>
    public static string getDeviceAdId ()
    {
        return getAndroidAdId ();
    }

    static string getAndroidAdId ()
    {
        try {                                      
            AndroidJavaClass playerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activityObject = playerClass.GetStatic<AndroidJavaObject> ("currentActivity");
            AndroidJavaClass adInfoClass = new AndroidJavaClass ("com.google.android.gms.ads.identifier.AdvertisingIdClient");
            // getAdvertisingIdInfo is called statically with the activity as its context. Any
            // failure here or in getId lands in the catch below.
            AndroidJavaObject infoObject = adInfoClass.CallStatic<AndroidJavaObject> ("getAdvertisingIdInfo", activityObject);
            return infoObject.Call<string> ("getId").ToString ();
        } catch (System.Exception) {
            return string.Empty;
        }
    }  

    /// <summary>
    /// Same JNI pattern as getAuthDeviceId, but the method takes no arguments, so an empty jvalue
    /// array is passed.
    /// </summary>
    public static string getDeviceModel ()
    {
        System.IntPtr class_DeviceInfo = AndroidJNI.FindClass ("com/rentalia/deviceinfo/DeviceInfo");

        System.IntPtr found_DeviceInfo = class_DeviceInfo;
        class_DeviceInfo = AndroidJNI.NewLocalRef(class_DeviceInfo);        
        AndroidJNI.DeleteLocalRef(found_DeviceInfo);
        System.IntPtr methodID_getModelName = AndroidJNI.GetStaticMethodID(class_DeviceInfo, "getModelName", "()Ljava/lang/String;");      
        jvalue[] passThru = new jvalue[0];
        string model = AndroidJNI.CallStaticStringMethod(class_DeviceInfo, methodID_getModelName, passThru);
        AndroidJNI.DeleteLocalRef(class_DeviceInfo);
        return model;
    }  

    /// <summary>
    /// Same no-argument JNI pattern, calling the helper's getManufacturer.
    /// </summary>
    public static string getDeviceVendor ()
    {
        System.IntPtr class_DeviceInfo = AndroidJNI.FindClass ("com/rentalia/deviceinfo/DeviceInfo");

        System.IntPtr found_DeviceInfo = class_DeviceInfo;
        class_DeviceInfo = AndroidJNI.NewLocalRef(class_DeviceInfo);        
        AndroidJNI.DeleteLocalRef(found_DeviceInfo);
        System.IntPtr methodID_getManufacturer = AndroidJNI.GetStaticMethodID(class_DeviceInfo, "getManufacturer", "()Ljava/lang/String;");                
        jvalue[] passThru = new jvalue[0];
        string vendor = AndroidJNI.CallStaticStringMethod(class_DeviceInfo, methodID_getManufacturer, passThru);
        AndroidJNI.DeleteLocalRef(class_DeviceInfo);
        return vendor;
    }

    /// <summary>
    /// Same no-argument JNI pattern, calling getReleaseVersion. The result is the OS release
    /// string, not a full OS name.
    /// </summary>
    public static string getDeviceOS ()
    {
        System.IntPtr class_DeviceInfo = AndroidJNI.FindClass ("com/rentalia/deviceinfo/DeviceInfo");

        System.IntPtr found_DeviceInfo = class_DeviceInfo;
        class_DeviceInfo = AndroidJNI.NewLocalRef(class_DeviceInfo);        
        AndroidJNI.DeleteLocalRef(found_DeviceInfo);
        System.IntPtr methodID_getReleaseVersion = AndroidJNI.GetStaticMethodID(class_DeviceInfo, "getReleaseVersion", "()Ljava/lang/String;");                        
        jvalue[] passThru = new jvalue[0];
        string release = AndroidJNI.CallStaticStringMethod(class_DeviceInfo, methodID_getReleaseVersion, passThru);
        AndroidJNI.DeleteLocalRef(class_DeviceInfo);
        return release;
    }
	
	/// <summary>
	/// Reads the "android_id" entry of Settings.Secure through the activity's ContentResolver. Any
	/// exception yields an empty string.
	/// </summary>
	public static string getAndroidDeviceId()
	{
		try {                                      
			AndroidJavaClass playerClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activityObject = playerClass.GetStatic<AndroidJavaObject> ("currentActivity");
			AndroidJavaObject contentResolver = activityObject.Call<AndroidJavaObject> ("getContentResolver");			
			AndroidJavaClass secureSettingsClass = new AndroidJavaClass ("android.provider.Settings$Secure");
			return secureSettingsClass.CallStatic<string> ("getString", contentResolver, "android_id");
		} catch (System.Exception) {
			return string.Empty;
		}
	}
		
    /// <summary>
    /// Calls the helper's getAndroidDeviceInfo with a single String argument.
    /// </summary>
    static string getDetailedAndroidInfo ()
    {
        System.IntPtr class_DeviceInfo = AndroidJNI.FindClass ("com/rentalia/deviceinfo/DeviceInfo");

        System.IntPtr found_DeviceInfo = class_DeviceInfo;
        class_DeviceInfo = AndroidJNI.NewLocalRef(class_DeviceInfo);        
        AndroidJNI.DeleteLocalRef(found_DeviceInfo);
        System.IntPtr methodID_getAndroidDeviceInfo = AndroidJNI.GetStaticMethodID(class_DeviceInfo, "getAndroidDeviceInfo", "(Ljava/lang/String;)Ljava/lang/String;");                        
        jvalue[] passThru = new jvalue[1];        
        // NewStringUTF creates a new Java local reference. It is deleted right after the call,
        // together with the class reference.
        passThru[0].l = AndroidJNI.NewStringUTF("android");
        string info = AndroidJNI.CallStaticStringMethod(class_DeviceInfo, methodID_getAndroidDeviceInfo, passThru);
        AndroidJNI.DeleteLocalRef(passThru[0].l);
        AndroidJNI.DeleteLocalRef(class_DeviceInfo);
        return info;
    }

    static string getDetailedIosInfo ()
    {
        return string.Empty;
    }   
}
