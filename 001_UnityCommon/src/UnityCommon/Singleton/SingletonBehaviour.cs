using System;
using TaggedLogger;
using UnityEngine;

namespace UnityCommon.Singleton
{
    /// <summary>
    /// Base type holding state shared by every singleton type; WillRecreate and the lock are static
    /// here, so one value covers all SingletonBehaviour&lt;T&gt; types at once.
    /// </summary>
    [Labels]
    public abstract class SingletonBehaviourBase : MonoBehaviour
    {
        public const string SINGLETON = "UC.Singleton";
        public static bool WillRecreate = false;
        protected static System.Object _lock = new object();

        // to meet an exact interface, not really a very useful method as there is no initial instance variable to poke.
        public bool willRecreate
        {
            get { return WillRecreate; }
            set { WillRecreate = value; }
        }

        /// <summary>
        /// A destroy while WillRecreate is false marks this type as quitting, after which Instance
        /// returns null instead of creating a new object.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (!WillRecreate)
            {
                applicationIsQuitting = true;
            }
        }

        protected abstract bool applicationIsQuitting 
        {
            get;
            set;
        }
    }

    /// <summary>
    /// /Unity's object lifecycle integration makes singletons awkward to manage. Rather than excise
    /// the Monobehaviour lifecycle, we shim in this singleton behaviour, which provides responsible
    /// object management.
    /// 
    /// Subclass from this.
    /// 
    /// *This object will not exist in the editor.*
    /// 
    /// If you "expect" this object to exist in the App Setup Engine Scene from other lifecycle hooks, you're
    /// likely to be rudely surprised.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SingletonBehaviour<T> : SingletonBehaviourBase where T : MonoBehaviour
    {
        public static bool Exists { get {  return _instance != null; } }

        protected override bool applicationIsQuitting {get { return ApplicationIsQuitting;}  set { ApplicationIsQuitting = value; }}

        private static bool ApplicationIsQuitting = false;

        /// <summary>
        /// Creation is refused once this type has seen a destroy without WillRecreate set, so late
        /// calls during shutdown do not spawn new objects.
        /// </summary>
        private static bool CanCreate
        {
            get
            {
                if (ApplicationIsQuitting)
                    return false;

                return true;
            }
        }

        private static T _instance;

        public static T Instance
        {
            get {

                // The lock is shared by all singleton types, so lookups for different T serialize
                // against each other.
                lock (_lock)
                {
                    if (object.ReferenceEquals(_instance, null))
                    {
                        // Each fresh lookup clears WillRecreate, so a later destroy counts as
                        // quitting unless it is set again.
                        WillRecreate = false;
                        T[] ts = FindObjectsOfType<T>();
                        // With several matches the first one found is kept and the others stay
                        // alive; unlike the single-match case it is not renamed.
                        if (ts.Length > 1)
                        {
                            _instance = ts[0];
                            DontDestroyOnLoad(_instance.gameObject);
                            return _instance;
                        }
                        else if (ts.Length == 0)
                        {
                            if (CanCreate)
                            {
                                GameObject go = new GameObject();
                                _instance = go.AddComponent<T>();
                                go.name = "(singleton) " + (typeof(T)).ToString();

                                DontDestroyOnLoad(go);

                            }
                            else
                                return null;
                        }
                        else
                        {
                            _instance = ts[0];
                            _instance.name = "(singleton) " + (typeof(T)).ToString();

                            DontDestroyOnLoad(_instance.gameObject);
                        }
                    }

                    return _instance;

                }
            }
        }



        // Make sure the instance isn't referenced anymore when the user quit, just in case.
        // important so users will restart things correctly.
        protected override void OnDestroy()
        {
            // Clearing the static reference lets the next Instance call find or create a fresh
            // object when creation is still allowed.
            _instance = null;
            base.OnDestroy();
        }


        public void touch()
        { // forces inspectors to be initialized in the constructor
            // Assigning enabled to itself only touches the component so it is reachable; state
            // does not change.
            enabled = enabled;
        }
    }
}
