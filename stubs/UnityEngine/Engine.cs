// Stand-in for the Unity engine: frame loop, lifecycle messages, coroutines, invokes, main-thread tasks, time, scenes, input, logging.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation { public Behaviour owner; public string method; public double due; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly ConcurrentQueue<Action> mainThreadTasks = new ConcurrentQueue<Action>();
        internal static Thread mainThread;
        internal static bool building, inStep;
        internal static string pendingScene;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<(Collider2D a, Collider2D b)> contacts = new List<(Collider2D, Collider2D)>();

        public static bool QuitRequested { get; set; }
        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed).ToArray();

        public static void Step(float seconds)
        {
            inStep = true;
            mainThread = Thread.CurrentThread;
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.unscaledNow += seconds;
            Input.BeginFrame();
            foreach (var b in Behaviours())
                if (b.enabledCalled && !b.started)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine && b is MonoBehaviour m) StartCoroutine(m, routine);
                }
            foreach (var b in Behaviours()) if (b.enabledCalled && b.started) Send(b, "Update");
            while (mainThreadTasks.TryDequeue(out var task))
                try { task(); } catch (Exception e) { Debug.LogError(e); }
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.Ready()) Advance(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var i in invokes.ToArray())
                if (i.due <= Time.now + 1e-6 && invokes.Remove(i) && i.owner) Send(i.owner, i.method);
            foreach (var b in Behaviours()) if (b is Animator a && b.enabledCalled) a.Advance();
            foreach (var b in Behaviours()) if (b.enabledCalled && b.started) Send(b, "LateUpdate");
            Triggers();
            while (toDestroy.Count > 0)
            {
                var o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            inStep = false;
            Input.EndFrame();
            if (pendingScene != null)
            {
                var s = pendingScene;
                pendingScene = null;
                SceneManager.Load(s);
            }
        }

        public static void SendToAll(string message, params object[] args)
        {
            foreach (var g in objects.ToArray())
                if (g.activeInHierarchy)
                    foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) Send(b, message, args);
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parent is null) DestroyNow(g);
            objects.Clear();
            toDestroy.Clear();
            invokes.Clear();
            coroutines.Clear();
            contacts.Clear();
            mainThreadTasks.Clear();
            mainThread = null;
            pendingScene = null;
            building = inStep = false;
            Time.now = Time.unscaledNow = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            Input.Clear();
            QuitRequested = false;
        }

        static IEnumerable<Behaviour> Behaviours()
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components.ToArray())
                        if (c is Behaviour b && !b.destroyed && g.activeInHierarchy) yield return b;
        }

        internal static object Send(Behaviour b, string message, params object[] args)
        {
            var t = b.GetType();
            if (!methods.TryGetValue((t, message), out var m))
            {
                for (var k = t; m == null && k != typeof(Behaviour) && k != null; k = k.BaseType)
                    m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
                methods[(t, message)] = m;
            }
            if (m == null) return null;
            var p = m.GetParameters();
            try { return m.Invoke(b, p.Length == 0 ? null : args.Length > 0 ? args : new[] { p[0].HasDefaultValue ? p[0].DefaultValue : null }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        // Brings one behaviour's Awake / OnEnable / OnDisable in line with its object's state.
        internal static void Sync(Behaviour b)
        {
            if (building || b.destroyed) return;
            var go = b.gameObject;
            if (go.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool on = go.activeInHierarchy && b.enabled && !b.destroyed;
            if (on && !b.enabledCalled)
            {
                b.enabledCalled = true;
                Send(b, "OnEnable");
            }
            else if (!on && b.enabledCalled)
            {
                b.enabledCalled = false;
                Send(b, "OnDisable");
            }
            if (!go.activeInHierarchy) StopCoroutines(b);
        }

        internal static void Refresh(GameObject go)
        {
            if (building) return;
            foreach (var c in go.components.ToArray()) if (c is Behaviour b) Sync(b);
            foreach (var t in go.transform.children.ToArray()) Refresh(t.gameObject);
        }

        internal static void BuildScene(Action build)
        {
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components.ToArray()) if (c is Behaviour b) Sync(b);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is Component c)
            {
                // Here, destroying a Transform destroys its whole object, whereas Unity refuses it
                // and logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b)
                {
                    if (b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
                    if (b.awoken) Send(b, "OnDestroy");
                    StopCoroutines(b);
                    invokes.RemoveAll(i => i.owner == (object)b);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            if (o is GameObject go)
            {
                go.transform.SetParentQuiet(null, false);
                DestroyTree(go);
            }
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToArray())
                if (b.enabledCalled) { b.enabledCalled = false; Send(b, "OnDisable"); }
            foreach (var b in go.components.OfType<Behaviour>().ToArray())
            {
                if (b.awoken) Send(b, "OnDestroy");
                StopCoroutines(b);
                invokes.RemoveAll(i => i.owner == (object)b);
            }
            foreach (var t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (var c in coroutines) if (c.owner == (object)owner) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.owner || !c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { Debug.LogError(e); c.done = true; return; }
            c.frame = Time.frameCount;
            c.until = 0;
            c.realtime = false;
            c.child = null;
            switch (c.routine.Current)
            {
                case WaitForSeconds w: c.until = Time.now + w.seconds; break;
                case WaitForSecondsRealtime r: c.until = Time.unscaledNow + r.waitTime; c.realtime = true; break;
                case Coroutine k: c.child = k; break;
                case IEnumerator e: c.child = StartCoroutine((MonoBehaviour)c.owner, e); break;
            }
        }

        static void Triggers()
        {
            var live = Behaviours().OfType<Collider2D>().Where(x => x.enabledCalled).ToList();
            var now = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // Pairs touch by their bounds alone, on x and y, while Unity uses the real
                    // shapes and also needs a Rigidbody2D on one of them.
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !Overlap(a.bounds, b.bounds)) continue;
                    now.Add((a, b));
                    if (!contacts.Contains((a, b)) && !contacts.Contains((b, a))) Contact(a, b, "OnTriggerEnter2D");
                }
            // No OnTriggerStay2D is ever sent while a pair keeps touching, unlike Unity, which
            // sends it every physics step.
            foreach (var (a, b) in contacts)
                if (!now.Contains((a, b)) && !now.Contains((b, a))) Contact(a, b, "OnTriggerExit2D");
            contacts.Clear();
            contacts.AddRange(now);
        }

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;

        static void Contact(Collider2D a, Collider2D b, string message)
        {
            if (!a.gameObject.destroyed) foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToArray()) Send(m, message, b);
            if (!b.gameObject.destroyed) foreach (var m in b.gameObject.components.OfType<MonoBehaviour>().ToArray()) Send(m, message, a);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal Behaviour owner;
        internal IEnumerator routine;
        internal Coroutine child;
        internal double until;
        internal bool realtime, done;
        internal int frame;
        internal bool Ready() => frame < Time.frameCount && (child == null || child.done) && (realtime ? Time.unscaledNow : Time.now) + 1e-6 >= until;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public static class Time
    {
        internal static double now, unscaledNow;
        public static float time => (float)now;
        public static float unscaledTime => (float)unscaledNow;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static void SetKeyDown(KeyCode key) => pending.Add(key);
        internal static void BeginFrame() { down.UnionWith(pending); pending.Clear(); }
        internal static void EndFrame() => down.Clear();
        internal static void Clear() { pending.Clear(); down.Clear(); }
    }

    public static class Application
    {
        /// <summary>
        /// This only sets QuitRequested, and the frames go on until whoever calls Step checks the
        /// flag.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
        public static void OpenURL(string url) => Console.Out.WriteLine("[open url] " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static void Register(string name, Action build) => scenes[name] = build;

        public static void LoadScene(string sceneName)
        {
            Engine.mainThread = Thread.CurrentThread;
            // Outside a Step, the scene is torn down and built at once, whereas Unity always waits
            // until the next frame to load it.
            if (Engine.inStep) Engine.pendingScene = sceneName;
            else Load(sceneName);
        }

        internal static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var g in Engine.objects.ToArray())
                if (!g.destroyed && g.transform.parent is null && !g.keep) Engine.DestroyNow(g);
            Engine.BuildScene(build);
        }
    }
}
