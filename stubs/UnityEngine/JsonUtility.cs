// Stand-in for the Unity engine: JsonUtility with the engine's rules (public and [SerializeField]
// fields of [Serializable] types, lists and arrays, no dictionaries or properties,
// ISerializationCallbackReceiver called), handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        class UnityContractResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type type)
            {
                // Arrays, lists and primitives at the top level go to Newtonsoft's own contracts,
                // so ToJson writes a JSON array for an array. Unity's JsonUtility writes "{}" for
                // a top-level array.
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsArray
                    || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    return base.CreateContract(type);
                var contract = CreateObjectContract(type);
                contract.OnDeserializedCallbacks.Add((o, c) => FillNulls(o, 0));
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(type))
                {
                    contract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                if (!type.IsValueType && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    contract.DefaultCreator = () => Activator.CreateInstance(type, true);
                return contract;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                return SerializedCopy.SerializedFields(type)
                    .Where(f => Serializable(f.FieldType) || typeof(Object).IsAssignableFrom(Element(f.FieldType)))
                    .Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                var type = ((FieldInfo)member).FieldType;
                if (typeof(Object).IsAssignableFrom(type))
                    property.Converter = references;
                else if (typeof(Object).IsAssignableFrom(Element(type)))
                    property.ItemConverter = references;
                return property;
            }

            internal static Type Element(Type t)
            {
                if (t.IsArray)
                    return t.GetElementType();
                return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : t;
            }

            static bool Serializable(Type t)
            {
                if (t.IsArray)
                    return Serializable(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    return Serializable(t.GetGenericArguments()[0]);
                if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract)
                    return false;
                return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsDefined(typeof(SerializableAttribute), false);
            }
        }

        /// <summary>
        /// Asset files name the objects they reference by asset path ("path" or "path|sub-asset");
        /// the loader of the file resolves them. Written out, a reference is null.
        /// </summary>
        class ReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String && Resolve != null)
                    return Resolve((string)reader.Value, objectType);
                reader.Skip();
                return null;
            }

            /// <summary>
            /// Unity writes an object reference as an object holding its instance ID, while this
            /// stub always writes null.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { writer.WriteNull(); }
        }

        static readonly ReferenceConverter references = new ReferenceConverter();

        /// <summary>
        /// The engine keeps no null in a serialized array, list or [Serializable] class field: each
        /// gets an empty one (nested up to the engine's depth limit of 10).
        /// </summary>
        internal static void FillNulls(object o, int depth)
        {
            if (depth >= 10)
                return;
            foreach (var f in SerializedCopy.SerializedFields(o.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(o) != null || typeof(Object).IsAssignableFrom(UnityContractResolver.Element(t)) || t == typeof(string))
                    continue;
                object value = null;
                if (t.IsArray)
                    value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    value = Activator.CreateInstance(t);
                else if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    value = Activator.CreateInstance(t, true);
                    FillNulls(value, depth + 1);
                }
                if (value != null)
                    f.SetValue(o, value);
            }
        }

        [ThreadStatic]
        internal static Func<string, Type, Object> Resolve;

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Include,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (string.IsNullOrEmpty(json))
                return null;
            return JsonConvert.DeserializeObject(json, type, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json))
                JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }
}
