/*
 * Resolves the asset of type T from GlobalScripts on first access and caches it; a null result is
 * retried on the next access.
 */
using UnityCommon.Singleton;
using UnityEngine;

public class SingletonScriptableObject <T>: ScriptableObject where T: ScriptableObject
{
	static T instance_;

	public static T Instance
	{
		get{
            if (instance_ == null) {
                instance_ = GlobalScripts.Instance.Get<T>();       
            }
			return instance_;
		}
		set{instance_ = value;}
	}

}
