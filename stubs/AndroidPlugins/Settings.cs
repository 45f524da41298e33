// Stand-in for the Android system settings table android.provider.Settings$Secure. "android_id"
// is taken from this machine's id (/etc/machine-id, 16 hex digits as on Android) when it has one.
using System.Collections.Generic;
using System.IO;

namespace android.provider
{
    public static class Settings
    {
        public static class Secure
        {
            public static readonly Dictionary<string, string> Values = new Dictionary<string, string>
            {
                ["android_id"] = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim().Substring(0, 16) : null,
            };

            /// <summary>The named setting, or null when it is not set.</summary>
            public static string getString(android.content.ContentResolver resolver, string name)
            {
                return Values.TryGetValue(name, out var value) ? value : null;
            }
        }
    }
}
