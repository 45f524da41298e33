/*
 * Stores per-bundle flags, keyed by bundle name, in a singleton asset whose path is reported
 * through IScriptablePath.
 */
using UnityEngine;
using UnityCommon.Util;
using System;

namespace DLC
{
	public class GlobalBundleData : SingletonScriptableObjectWithPath<GlobalBundleData>, IScriptablePath
	{
		[Serializable]
		public class BundleProperty
		{
			/// <summary>
			/// New entries are required by default; every other flag starts false.
			/// </summary>
			public bool required = true;
			public bool serverOnly;
			public bool preloaded;
			public bool dynamicUnload;
			public bool forcedUnload;
		}

		[Serializable]
		public class BundlePropertyDictionary : UDictionary<string, BundleProperty>
		{
			
		}

		public BundlePropertyDictionary bundleProperties = new BundlePropertyDictionary();

		public string ScriptableObjectPath 
		{
			get {
				return "Assets/GlobalBundleData.asset";
			}
		}

		public BundleProperty GetProperty(string bundle)
		{
			BundleProperty ret;
			if(bundleProperties.TryGetValue(bundle, out ret))
			{
				return ret;
			}
			// An unknown bundle name gives null rather than a default BundleProperty, so callers
			// must check the result.
			return null;
		}
	}
}
