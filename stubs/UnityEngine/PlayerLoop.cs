// Stand-in for the Unity engine: the player loop (messages, coroutines, destruction)
// and Time. The host (stubs/Player, or a test) calls PlayerLoop.Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>Game time a frame takes.</summary>
        public static float FrameStep = 1f / 30f;
        /// <summary>When set, a frame does not start before its real time has come.</summary>
        public static bool Paced = true;

        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static double lastFrameReal;

        internal static void Register(GameObject go)
        {
            if (!live.Contains(go))
                live.Add(go);
        }
        internal static void Unregister(GameObject go) { live.Remove(go); }

        /// <summary>The live objects that have no parent, in creation order.</summary>
        public static List<GameObject> Roots()
        {
            live.RemoveAll(g => g.destroyed);
            return live.FindAll(g => g.transform.parent == null);
        }

        /// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, OnGUI, destruction.</summary>
        public static void Frame()
        {
            if (Paced)
            {
                double wait = lastFrameReal + FrameStep - Time.realtimeSinceStartup;
                if (wait > 0)
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            lastFrameReal = Time.realtimeSinceStartup;
            Time.Advance(FrameStep);
            Input.NextFrame();

            var behaviours = Behaviours();
            foreach (var b in behaviours)
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start", null);
                }
            Broadcast(behaviours, "Update");

            foreach (var b in behaviours)
                foreach (var c in b.coroutines.ToArray())
                    if (b && b.gameObject.activeInHierarchy)
                        c.Step();

            Broadcast(behaviours, "LateUpdate");
            // OnGUI is sent once a frame, with no GUI event to handle. Unity calls it once per GUI
            // event, which is often several times a frame.
            Broadcast(behaviours, "OnGUI");

            foreach (var pair in destroyQueue.ToArray())
                if (pair.Value <= Time.time)
                {
                    destroyQueue.Remove(pair);
                    pair.Key.DestroyNow();
                }
        }

        /// <summary>Sends an engine message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every live behaviour.</summary>
        public static void SendToAll(string message, object value)
        {
            foreach (var b in Behaviours())
                if (b.isActiveAndEnabled)
                    Send(b, message, value);
        }

        /// <summary>Destroys every live object at once (a fresh scene for the next test or run).</summary>
        public static void Reset()
        {
            foreach (var go in Roots())
                go.DestroyNow();
            destroyQueue.Clear();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in live.ToArray())
                if (!go.destroyed)
                    foreach (var c in go.components)
                        if (c is MonoBehaviour b)
                            list.Add(b);
            return list;
        }

        static void Broadcast(List<MonoBehaviour> behaviours, string message)
        {
            foreach (var b in behaviours)
                if (b.started && b && b.isActiveAndEnabled)
                    Send(b, message, null);
        }

        // ---- life cycle ----
        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b && b.gameObject.activeInHierarchy)
                Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake", null);
            }
            if (b.enabled && b)
                Send(b, "OnEnable", null);
        }

        internal static void Activate(Transform t, bool becameActive)
        {
            var go = t.gameObject;
            if (becameActive && !go.activeInHierarchy)
                return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b)
                {
                    if (becameActive)
                        Wake(b);
                    else
                        Sleep(b);
                }
            foreach (var child in t.children.ToArray())
                if (becameActive || child.gameObject.activeSelf)
                    Activate(child, becameActive);
        }

        static void Sleep(MonoBehaviour b)
        {
            if (b.awoken && b.enabled)
                Send(b, "OnDisable", null);
            b.StopAllCoroutines();
        }

        internal static void Removed(Component c, bool wasActive)
        {
            if (!(c is MonoBehaviour b))
                return;
            if (wasActive)
                Sleep(b);
            if (b.awoken)
                Send(b, "OnDestroy", null);
            b.StopAllCoroutines();
        }

        internal static void ScheduleDestroy(Object obj, float when)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, when));
        }

        // ---- messages ----
        static MethodInfo Method(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out var m))
                    return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidate.Name == name && candidate.GetParameters().Length <= 1 && !candidate.IsGenericMethod)
                        {
                            m = candidate;
                            break;
                        }
                methods[(type, name)] = m;
                return m;
            }
        }

        /// <summary>Calls the named method if the object has it; an IEnumerator result runs as a coroutine.</summary>
        internal static bool Send(Object target, string name, object value)
        {
            var m = Method(target.GetType(), name);
            if (m == null)
                return false;
            object result;
            try
            {
                result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return true;
            }
            if (result is IEnumerator routine && target is MonoBehaviour b)
                b.StartCoroutine(routine);
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            owner.coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    public class YieldInstruction { }

    /// <summary>A running coroutine: a stack of nested enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        static readonly object NextFrame = new object();
        object waiting;
        int waitingSince;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            stack.Clear();
            owner.coroutines.Remove(this);
        }

        bool Ready()
        {
            switch (waiting)
            {
                case null: return true;
                case Coroutine c: return c.done;
                case WaitForSeconds w: return Time.time >= w.until;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount > waitingSince;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                if (!Ready())
                    return;
                waiting = null;
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done)
                    return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                        Stop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds w)
                    w.until = Time.time + w.seconds;
                waiting = current ?? NextFrame;
                waitingSince = Time.frameCount;
                if (current == null || !Ready())
                    return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        /// <summary>
        /// This stub only stores priority. In Unity it sets the order in which queued asynchronous
        /// loads run.
        /// </summary>
        public int priority { get; set; }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void Advance(float step)
        {
            // Every frame adds the fixed FrameStep, whatever real time has passed. So deltaTime is
            // always FrameStep times timeScale, and unscaledTime grows by FrameStep. In Unity both
            // follow the measured frame time.
            frameCount++;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }
}
