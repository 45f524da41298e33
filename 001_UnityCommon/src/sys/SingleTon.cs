/*
 * Two generic singleton bases where each closed type holds its own static instance. Singleton
 * needs an explicit CreateSingleton before Ref or Ptr return anything, while SingletonStatic
 * builds its instance lazily on the first Ref. Both call InitStatics on a new instance before
 * handing it out and KillStatics before clearing it, so subclasses override those hooks for setup
 * and teardown.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

namespace sys
{
    /// <summary>
    ///   Instantiates and initializes a singleton object.
    /// </summary>
	public class Singleton<T> where T : Singleton<T>, new()
    {
        public Singleton()
        {
        }


        #region public interface
        /// <summary>
        ///   Create a singleton instance.
        /// </summary>
        public static void CreateSingleton()
        {
            // A second call is ignored, so InitStatics runs once per instance until KillSingleton
            // clears the field.
            if (_instance == null)
            {
                _instance = new T();
                _instance.InitStatics();
            }
        }

        /// <summary>
        ///   Delete a singleton instance.
        /// </summary>
        public static void KillSingleton()
        {
            // KillStatics runs while the instance is still reachable through Ref; the field is
            // then reset so a later CreateSingleton builds a new instance.
            _instance.KillStatics();
            _instance = null;
        }

        /// <summary>
        ///   Returns the instance of the singleton class, or null if there isn't one.
        /// </summary>
        public static T Ref()
        {
            return _instance;
        }

        /// <summary>
        ///   Returns the instance of the singleton class, or null if there isn't one.
        /// </summary>
        public static T Ptr()
        {
            return _instance;
        }

        /// <summary>
        ///   The singleton instance.
        /// </summary>
        protected static T _instance;

        #endregion

        public virtual void InitStatics()
        {
        }

        public virtual void KillStatics()
        {
        }

    }

    public class SingletonStatic<T> where T : SingletonStatic<T>, new()
    {
        public SingletonStatic()
        {
        }


        #region public interface

        public static void KillSingleton()
        {
            _instance.KillStatics();
            _instance = null;
        }

        /// <summary>
        ///   Returns the instance of the singleton class (creates an instance if there isn't one at the time).
        /// </summary>
        public static T Ref()
        {
            // After KillSingleton, the next Ref builds and initializes a fresh instance.
            if (_instance == null)
            {
                _instance = new T();
                _instance.InitStatics();
            }
            return _instance;
        }

        /// <summary>
        ///   The singleton instance.
        /// </summary>
        protected static T _instance;

        #endregion

        public virtual void InitStatics()
        {
        }

        public virtual void KillStatics()
        {
        }

    }
}
