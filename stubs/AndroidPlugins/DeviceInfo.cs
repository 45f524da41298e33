// Stand-in for the Android plugin class com.rentalia.deviceinfo.DeviceInfo: the device's id, model,
// maker and OS release. Model and release come from this machine; the maker is a setting
// (Android's "unknown" when not known).
using System;

namespace com.rentalia.deviceinfo
{
    public static class DeviceInfo
    {
        public static string Model = Environment.MachineName, Manufacturer = "unknown", Release = Environment.OSVersion.Version.ToString();

        /// <summary>The device id: the system's android_id.</summary>
        public static string getDeviceId(android.app.Activity context)
        {
            return android.provider.Settings.Secure.getString(context.getContentResolver(), "android_id");
        }

        public static string getModelName() { return Model; }
        public static string getManufacturer() { return Manufacturer; }
        public static string getReleaseVersion() { return Release; }

        public static string getAndroidDeviceInfo(string platform)
        {
            return string.Format("{0} {1} {2} {3}", platform, Manufacturer, Model, Release);
        }
    }
}
