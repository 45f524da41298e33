/*
 * Static helpers for the rest of the library: building save-file paths, turning strings and ints
 * into enum values, formatting time spans, parsing numbers in the invariant culture, and
 * converting between DateTime and millisecond counts since 1970-01-01 UTC. VFS calls GetSavePath
 * and GetResourceDir to find the root folders of its drivers.
 */
using System;
using System.Globalization;
using UnityEngine;


namespace UnityCommon.Util
{
    public static class Utils
    {
		/// <summary>
		/// Unix epoch in UTC, used by TimeSinceEpoch.
		/// </summary>
		static DateTime epoch = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);
		
		/// <summary>
		/// Returns root + "/" + file, where the root is Application.persistentDataPath when legacy
		/// is set and VFSTools.getSaveDir(false) otherwise. With createDirs, everything before the
		/// last '/' in file is created under the root, so "a/b/c.dat" creates "root/a/b". An empty
		/// file gives "root/", which is how VFS gets its driver roots.
		/// </summary>
		public static string GetSavePath(string file, bool createDirs, bool legacy)
		{
			string path = legacy ? Application.persistentDataPath : VFSTools.getSaveDir(false);
			
			if(createDirs)
			{
				int li = file.LastIndexOf('/');
				if(li != -1)
				{
					string folder = file.Substring(0, li);
					System.IO.Directory.CreateDirectory(string.Format("{0}/{1}", path, folder));
				}
			}
			return string.Format("{0}/{1}", path, file);
		}
		
		// Casts to enum
		public static T GetEnumFromString<T>(string c, T defaultValue)
        {
            T[] v = (T[])Enum.GetValues(typeof(T));
            foreach (var i in v)
            {
                if (c == i.ToString())
                    return i;
            }
            return defaultValue;
        }

        /// <summary>
        /// The enum must be int-backed, since Enum.IsDefined rejects a value whose type differs
        /// from the enum's underlying type. An undefined number such as a combination of flags
        /// returns defaultValue.
        /// </summary>
        public static T GetEnumFromInt<T>(int value, T defaultValue)
        {
            if(Enum.IsDefined(typeof(T), value))
        		return (T)Enum.ToObject(typeof(T), value);
			else
				return defaultValue;
        }
		
		/// <summary>
		/// Returns the first entry in Enum.GetValues order, which is sorted by value rather than by
		/// declaration. An enum with no members throws IndexOutOfRangeException.
		/// </summary>
		public static T GetFirstEnum<T>()
		{
			T[] v = (T[])Enum.GetValues(typeof(T));
			return v[0];
		} 
		
		/// <summary>
		/// Returns default(T) when no name matches, which is the zero value even if the enum has no
		/// member for it.
		/// </summary>
		public static T GetEnumFromString<T>(string c)
        {
			return GetEnumFromString<T>(c, default(T));
        }
        
        public static string GetResourceDir()
        {
        	// The trailing '/' lets callers append a relative path directly.
        	return Application.streamingAssetsPath + '/';
        }
        
        /// <summary>
        /// Random.value spans 0 to 1 inclusive and is rounded, so both min and max can be returned,
        /// each with about half the chance of an inner value. Example: min 2, max 5, value 0.9
        /// gives 2 + round(2.7) = 5.
        /// </summary>
        public static int RandomInt(int min, int max)
        {
        	return min + Mathf.RoundToInt(UnityEngine.Random.value * (max - min));
        }

        public static string RandomFile(string base_, int min, int max)
        {
            return string.Format("{0}{1}", base_, RandomInt(min, max));
        }
        
        /// <summary>
        /// Example: 90061 seconds gives "1d 01:01:01", and 3725 gives "01:02:05". Hours never
        /// exceed 23, because whole days go into the "d" part.
        /// </summary>
        public static string FormatTimeHours(long seconds)
        {
    		TimeSpan t = TimeSpan.FromSeconds(seconds);
			if (t.Days > 0)
			{
				return string.Format("{0}d {1:00}:{2:00}:{3:00}",
					t.Days,
					t.Hours,
					t.Minutes,
					t.Seconds);
			}
			
			return string.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
        }
        
        /// <summary>
        /// Cuts at the last '.' anywhere in the string, so "a.tar.gz" becomes "a.tar". A name with
        /// no dot is returned unchanged.
        /// </summary>
        public static string StripExtension(string filename)
        {
        	int li = filename.LastIndexOf('.');
        	if(li != -1)
        	{
        		return filename.Substring(0, li);
        	}
        	return filename;
        }

        public static bool IsNullOrWhiteSpace(string s)
        {
            return string.IsNullOrEmpty(s) || s.Trim().Length == 0;
        }

        public static float ParseFloat(string s)
        {
            // Parses with '.' as the decimal point and ',' as the thousands separator, whatever
            // the device locale, so "1,234.5e1" gives 12345. Bad input throws FormatException.
            return float.Parse(s, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture);
        }

        public static double ParseDouble(string s)
        {
            return double.Parse(s, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture);
        }

        public static bool IsGoodGraphics
        {
            get
            {
                if (Application.isEditor) return true;

                return false;
            }
        }

		/// <summary>
		/// Extension method giving milliseconds since the epoch, truncated toward zero.
		/// DateTime.Subtract ignores Kind, so the ticks are compared as they stand.
		/// </summary>
		public static long TimeSinceEpoch(this DateTime dateTime) {
			return (long)dateTime.Subtract(epoch).TotalMilliseconds;
		}
		
		/// <summary>
		/// Inverse of TimeSinceEpoch: the argument is milliseconds, not seconds, and the result is
		/// UTC.
		/// </summary>
		public static DateTime UnixToDateTime(long unix) {
			DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			dt = dt.AddMilliseconds(unix);
			return dt;
		}
    }
}
