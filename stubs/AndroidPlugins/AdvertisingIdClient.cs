// Stand-in for the ad-id service class com.google.android.gms.ads.identifier.AdvertisingIdClient:
// the advertising id is a setting, a random id by default as the service would make one.
using System;

namespace com.google.android.gms.ads.identifier
{
    public static class AdvertisingIdClient
    {
        public static string Id = Guid.NewGuid().ToString();

        public class Info
        {
            public string getId() { return Id; }
        }

        public static Info getAdvertisingIdInfo(global::android.app.Activity context) { return new Info(); }
    }
}
