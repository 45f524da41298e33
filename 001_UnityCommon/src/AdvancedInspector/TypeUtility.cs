/*
 * Reflection helpers that find a type by its short name across every loaded assembly and gather a
 * type's fields while walking up through its base classes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace AdvancedInspector
{
    // Utility helper to easily manipulates types.
    public class TypeUtility
    {
        // Tries to get a type by its name.
        public static Type GetTypeByName (string name)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (Assembly assembly in assemblies)
            {
                Type[] types = assembly.GetTypes();

                foreach (Type t in types)
                {
                    // Only the simple name is matched, so the first type found in assembly order
                    // wins when names clash; null is returned when nothing matches.
                    if (t.Name == name)
                    {
                        return t;
                    }
                }
            }

            return null;
        }

        // Get all fields of a type.
        public static List<FieldInfo> GetFields (Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();

            while (type != null)
            {
                // DeclaredOnly takes each level's own fields, so a field is listed once even
                // though the walk visits every base.
                fields.AddRange(type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic));

                bool ignore = type.GetCustomAttributes(typeof(IgnoreBase), true).Length > 0;

                // The current type's fields are already added, so IgnoreBase, or reaching
                // System.Object or UnityEngine.Object, only stops the climb to its bases.
                if (! ignore && type.BaseType != null && type.BaseType != typeof(Object) && type.BaseType != typeof(UnityEngine.Object))
                {
                    type = type.BaseType;
                }
                else
                {
                    break;
                }
            }

            return fields;
        }
    }
}
