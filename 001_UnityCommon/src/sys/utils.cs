/*
 * Static helpers shared across the game: save paths under Unity's persistent data folder, enum
 * lookup by name, invariant-culture number parsing, random picks, and small string and array
 * checks, plus a typed weak reference wrapper. The helpers hold no state except a cached
 * persistent path.
 */
using System;
using UnityEngine;
using System.IO;



using System.Globalization;
using sys.res;

namespace sys
{
    /// <summary>
    /// Strongly typed wrapper around a weak reference.
    /// </summary>
    public class WeakPtr <T> : WeakReference
    {
        public WeakPtr(T o) : base(o){}

        /// <summary>
        /// Hides the untyped Target. After the object is collected, base.Target is null, which for
        /// a reference T comes back as null.
        /// </summary>
        public new T Target{get{ return (T)base.Target;}}

    }

    public static class Utils
    {
        public static string GetSavePath(string file)
        {
            return GetSavePath(file,true);
        }

        /// <summary>
        /// Filled on the first GetSavePath call and reused afterwards.
        /// </summary>
        private static string PersistentPathCache;

        public static string GetSavePath(string file,bool createDirs)
        {
            if (PersistentPathCache == null)
            {
                PersistentPathCache = UnityEngine.Application.persistentDataPath;
    
            }
            if (createDirs)
            {
                // Only the part before the last slash is treated as a directory. For
                // "saves/slot1.dat" the folder "saves" is created under the persistent path, and a
                // name with no slash creates nothing.
                int index = file.LastIndexOf('/');
                if (index != -1)
                {
                    //save there
                    string dirname = file.Substring(0,index);
                    Directory.CreateDirectory(String.Format("{0}/{1}",PersistentPathCache,dirname));
                }

            }
            return String.Format("{0}/{1}",PersistentPathCache,file);
        }


        public static T GetEnumFromString<T>(string c, T defaultValue)
        {
            var values = Enum.GetValues(typeof(T)) as T[];
            foreach (var e in values)
            {
                // Matches the exact member name, case-sensitive; any other text returns the
                // default.
                if (c == e.ToString())
                {
                    return e;
                }

            }
            return defaultValue;

        }
        public static T GetFirstEnum<T>()
        {
            var values = Enum.GetValues(typeof(T)) as T[];
            return values[0];

        }

        public static T GetEnumFromString<T>(string c)
        {
           return GetEnumFromString<T>(c,default(T));
        }

        public static string GetResourceDir()
        {
            return Application.streamingAssetsPath+'/';
        }

        public static int RandomInt(int min,int max)
        {
            // Random.value lies in [0,1], so results span min through max inclusive. Because of
            // rounding, min and max each get about half the share of a value in between; for 0..2,
            // the result is 1 about half the time.
            return min + Mathf.RoundToInt(UnityEngine.Random.value * (max-min));

        }

        public static string RandomFile(string base_, int min, int max)
        {
            return string.Format("{0}{1}",base_,Utils.RandomInt(min,max));

        }

        public static bool  Contains<T>(T[] array, T value)
        {
            foreach(T item in array)
                if(value.Equals(item) || item==null && value==null)
                    return true;
            return false;
        }


        public static string StripExtension(string filename)
        {
            // Cuts at the last dot, so "a.b.png" becomes "a.b"; a name without a dot comes back
            // unchanged.
            int dot = filename.LastIndexOf('.');
            if (dot != -1)
            {
                return filename.Substring(0,dot);
            }
            return filename;
        }

        public static bool IsNullOrWhiteSpace(string s)
        {
            return String.IsNullOrEmpty(s) || s.Trim().Length == 0;
        }

        public static float ParseFloat(string s)
        {
            // Invariant culture fixes '.' as the decimal point and ',' as the group separator
            // whatever the device locale. Parentheses mark a negative, so "(1,234.5)" parses to
            // -1234.5.
            return float.Parse(s,NumberStyles.AllowThousands | NumberStyles.AllowLeadingSign |
                                 NumberStyles.AllowDecimalPoint |
                                 NumberStyles.AllowCurrencySymbol |
                                 NumberStyles.AllowParentheses |
                                 NumberStyles.Number |
                                 NumberStyles.AllowExponent,
                                 CultureInfo.InvariantCulture);
        }
        
        public static double ParseDouble(string s)
        {
            return double.Parse(s,NumberStyles.AllowThousands | NumberStyles.AllowLeadingSign |
                                 NumberStyles.AllowDecimalPoint |
                                 NumberStyles.AllowCurrencySymbol |
                                 NumberStyles.AllowParentheses |
                                 NumberStyles.Number |
                                 NumberStyles.AllowExponent,
                                 CultureInfo.InvariantCulture);
        }
        
        public static bool IsGoodGraphics
        {
            get
            {
                if (Application.isEditor)
                    return true;
                return false;
            }
        }
    }
}
