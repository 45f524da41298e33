/*
 * Calls static functions once a frame without a scene object of their own: the first Add creates
 * a hidden behaviour that calls every registered function from its Update. A name registered again
 * replaces its function.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityCommon.Util
{
    public class StaticUpdater : MonoBehaviour
    {
        public delegate void StaticUpdate();

        static readonly Dictionary<string, StaticUpdate> updates = new Dictionary<string, StaticUpdate>();
        static StaticUpdater instance;

        public static void Add(string name, StaticUpdate update)
        {
            lock (updates)
                updates[name] = update;
            if (instance == null)
            {
                var go = new GameObject("StaticUpdater");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                instance = go.AddComponent<StaticUpdater>();
            }
        }

        void Update()
        {
            StaticUpdate[] all;
            lock (updates)
                all = new List<StaticUpdate>(updates.Values).ToArray();
            foreach (var update in all)
                update();
        }
    }
}
