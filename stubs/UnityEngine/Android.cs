// Stand-in for the Unity engine: the Java bridge. A Java class is stood in for by a C# class of
// the same full name (inner classes with '+') in the assembly "AndroidPlugins" (stubs/AndroidPlugins);
// calls reach its public methods, fields and properties by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly Type type;
        internal readonly object instance;

        internal AndroidJavaObject(Type type, object instance)
        {
            this.type = type;
            this.instance = instance;
        }

        internal static AndroidJavaObject Wrap(object o)
        {
            return o == null ? null : o as AndroidJavaObject ?? new AndroidJavaObject(o.GetType(), o);
        }

        public T Call<T>(string methodName, params object[] args) { return AndroidBridge.Convert<T>(AndroidBridge.Invoke(type, instance, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { AndroidBridge.Invoke(type, null, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return AndroidBridge.Convert<T>(AndroidBridge.Invoke(type, null, methodName, args)); }
        public T Get<T>(string fieldName) { return AndroidBridge.Convert<T>(AndroidBridge.Read(type, instance, fieldName)); }
        public T GetStatic<T>(string fieldName) { return AndroidBridge.Convert<T>(AndroidBridge.Read(type, null, fieldName)); }
        public IntPtr GetRawObject() { return AndroidJNI.Handle(instance); }
        public override string ToString() { return instance == null ? type.FullName : instance.ToString(); }
        /// <summary>
        /// Does nothing in this stub; in Unity, Dispose releases the Java object reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(AndroidBridge.Resolve(className), null) { }
    }

    internal static class AndroidBridge
    {
        public static Type Resolve(string className)
        {
            var name = className.Replace('/', '.').Replace('$', '+');
            Type type = null;
            try
            {
                type = Type.GetType(name + ", AndroidPlugins");
            }
            catch (System.IO.IOException)
            {
            }
            if (type == null)
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return type;
        }

        public static object[] Unwrap(object[] args)
        {
            return (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.instance : a).ToArray();
        }

        public static object Invoke(Type type, object instance, string methodName, object[] args)
        {
            var values = Unwrap(args);
            var flags = BindingFlags.Public | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
            // Picks the first public method matching name and argument count, whatever the types;
            // Unity instead picks the overload by a JNI signature built from the argument types.
            var method = type.GetMethods(flags).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == values.Length);
            if (method == null)
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
            var parameters = method.GetParameters();
            for (int i = 0; i < values.Length; i++)
                if (values[i] != null && !parameters[i].ParameterType.IsInstanceOfType(values[i]))
                    values[i] = System.Convert.ChangeType(values[i], parameters[i].ParameterType);
            try
            {
                return method.Invoke(instance, values);
            }
            catch (TargetInvocationException e)
            {
                throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        public static object Read(Type type, object instance, string name)
        {
            var flags = BindingFlags.Public | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
            var field = type.GetField(name, flags);
            if (field != null)
                return field.GetValue(instance);
            var property = type.GetProperty(name, flags);
            if (property != null)
                return property.GetValue(instance);
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + name);
        }

        public static T Convert<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)AndroidJavaObject.Wrap(value);
            if (value == null)
                return default(T);
            return value is T t ? t : (T)System.Convert.ChangeType(value, typeof(T));
        }
    }

    public struct jvalue
    {
        public bool z;
        public int i;
        public long j;
        public float f;
        public double d;
        public IntPtr l;
    }

    /// <summary>Raw JNI calls: handles stand for classes, method ids and objects.</summary>
    public static class AndroidJNI
    {
        static readonly List<object> handles = new List<object> { null };

        internal static IntPtr Handle(object o)
        {
            if (o == null)
                return IntPtr.Zero;
            lock (handles)
            {
                int index = handles.IndexOf(o);
                if (index < 0)
                {
                    handles.Add(o);
                    index = handles.Count - 1;
                }
                return new IntPtr(index);
            }
        }

        static object Target(IntPtr handle)
        {
            lock (handles)
                return handles[handle.ToInt32()];
        }

        public static IntPtr FindClass(string name) { return Handle(AndroidBridge.Resolve(name)); }
        public static IntPtr NewLocalRef(IntPtr obj) { return obj; }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which frees the local reference.
        /// </summary>
        public static void DeleteLocalRef(IntPtr obj) { }
        public static IntPtr NewStringUTF(string bytes) { return Handle(bytes); }
        /// <summary>
        /// Always zero in this stub, so no pending Java exception is ever seen; Unity returns the
        /// pending exception, if any.
        /// </summary>
        public static IntPtr ExceptionOccurred() { return IntPtr.Zero; }
        public static void ExceptionDescribe() { }

        public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig)
        {
            // The sig argument is ignored: the id holds only class and name, so the overload is
            // later chosen by argument count, not by signature as in JNI.
            return Handle(new KeyValuePair<Type, string>((Type)Target(clazz), name));
        }

        public static string CallStaticStringMethod(IntPtr clazz, IntPtr methodID, jvalue[] args)
        {
            var method = (KeyValuePair<Type, string>)Target(methodID);
            var values = args.Select(a => Target(a.l)).ToArray();
            return (string)AndroidBridge.Invoke(method.Key, null, method.Value, values);
        }
    }
}
