/*
 * Holds per-tag log rules in a Unity asset; serialization callbacks copy the edited list into a
 * name-keyed dictionary, which canLog consults for level filtering and label display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

namespace TaggedLogger
{
    [CreateAssetMenu(menuName = "Log Settings")]
    public class Settings : ScriptableObject, ISerializationCallbackReceiver
    {
        [Flags]
        public enum Level
        {
            /// <summary>
            /// Flag bits combine per tag, e.g. Warning|Error = 12; None mutes the tag entirely.
            /// </summary>
            None = 0,
            Info = 1 << 1,
            Warning = 1 << 2,
            Error = 1 << 3,
            Exception = 1 << 5,
        }

        [Serializable]
        public struct Tag
        {
            [HideLabel, DisplayAsString]
            public string name;

            [HideLabel]
            public Level level;

            [HideLabel]
            public bool showLabel;
        }

        public List<Tag> settings;

        /// <summary>
        /// Not serialized by Unity; rebuilt from settings on each callback.
        /// </summary>
        private Dictionary<string, Tag> settingsDictionary;

        private void fillDictionary()
        {
            if (settings == null)
                settings = new List<Tag>();

            settingsDictionary = new Dictionary<string, Tag>();
            foreach (var setting in settings)
            {
                // Indexer assignment lets a later duplicate name replace an earlier one instead of
                // throwing.
                settingsDictionary[setting.name] = setting;
            }
        }

        public void OnBeforeSerialize()
        {
            fillDictionary();
        }

        public void OnAfterDeserialize()
        {
            fillDictionary();
        }

        public bool canLog(string tag, Level level, out bool showLabel)
        {
            showLabel = true;

            if (tag == null)
                return true;

            Tag setting;
            if (settingsDictionary.TryGetValue(tag, out setting))
            {
                showLabel = setting.showLabel;
                // E.g. stored level 12 with Info (2) gives 0, so the message is suppressed.
                return (setting.level & level) != 0;
            }

            // Unknown tags are allowed, with the label shown.
            return true;
        }
    }
}
