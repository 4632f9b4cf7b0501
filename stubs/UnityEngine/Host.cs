// Stands in for the Unity engine's player loop: the host side that the start (player/) and the tests drive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Each Frame advances game time by exactly this step, however much real time passes;
        /// Unity's frame time follows how long the real frame took.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> prefabs = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Delayed> invokes = new List<Delayed>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool building;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Delayed { public MonoBehaviour owner; public string method; public float due; }

        public static bool QuitRequested { get; internal set; }

        public static string DataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(AppContext.BaseDirectory, "userdata");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static IEnumerable<GameObject> SceneObjects => objects.Where(g => !g.destroyed).ToList();

        public static void Reset()
        {
            // the last run's scene goes as at the app's end (OnDisable, OnDestroy), so its handlers leave the game's static events
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            foreach (GameObject g in objects.Concat(prefabs).ToList()) Kill(g);
            objects.Clear(); prefabs.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            building = false;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Resources.cache.Clear();
            Debug.unityLogger.logEnabled = true;
            Debug.unityLogger.filterLogType = LogType.Log;
            PlayerPrefs.Load();
        }

        public static void BeginScene() { building = true; }

        public static void EndScene()
        {
            building = false;
            foreach (GameObject g in objects.ToList())
                if (!g.destroyed && g.activeInHierarchy) WakeAll(g);
        }

        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name);
            MakeAsset(g);
            return g;
        }

        internal static void MakeAsset(GameObject g)
        {
            g.isAsset = true;
            objects.Remove(g);
            prefabs.Add(g);
            foreach (Transform c in g.transform.children) MakeAsset(c.gameObject);
        }

        internal static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

        // ---- activation ----
        static void WakeAll(GameObject g)
        {
            foreach (Component c in g.components.ToList())
            {
                if (!g.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (building || mb.go.isAsset) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb._enabled && !mb.onEnabled && mb.go.activeInHierarchy && !mb.destroyed) { mb.onEnabled = true; Send(mb, "OnEnable"); }
        }

        internal static void Activate(GameObject g)
        {
            if (building || g.isAsset || !g.activeInHierarchy) return;
            WakeAll(g);
            foreach (Transform c in g.transform.children.ToList())
                if (c.gameObject.active) Activate(c.gameObject);
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (Component c in g.components.ToList())
                if (c is MonoBehaviour mb)
                {
                    foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
                    if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
                }
            // children switched off by an OnDisable above still have enabled scripts to disable
            foreach (Transform c in g.transform.children.ToList()) Deactivate(c.gameObject);
        }

        static void Kill(GameObject g)
        {
            foreach (Transform c in g.transform.children.ToList()) Kill(c.gameObject);
            foreach (Component c in g.components) c.destroyed = true;
            g.destroyed = true;
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy && !g.isAsset) Deactivate(g);
                DestroyTree(g);
                g.transform._parent?.children.Remove(g.transform);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
                    if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject g)
        {
            foreach (Component c in g.components.ToList())
                if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
            foreach (Transform c in g.transform.children.ToList()) DestroyTree(c.gameObject);
            foreach (Component c in g.components) c.destroyed = true;
            foreach (Coroutine co in coroutines) if (co.owner != null && co.owner.go == g) co.done = true;
            invokes.RemoveAll(d => d.owner.go == g);
            g.destroyed = true;
            objects.Remove(g);
            prefabs.Remove(g);
        }

        // ---- messages ----
        static readonly Dictionary<string, Type[]> messageArgs = new Dictionary<string, Type[]>
        {
            ["OnTriggerEnter"] = new[] { typeof(Collider) },
            ["OnCollisionEnter"] = new[] { typeof(Collision) },
            ["OnApplicationPause"] = new[] { typeof(bool) },
        };

        internal static MethodInfo Find(Type type, string name, Type[] args)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Select(p => p.ParameterType).SequenceEqual(args));
            methods[(type, name)] = m;
            return m;
        }

        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name, messageArgs.TryGetValue(name, out Type[] a) ? a : Type.EmptyTypes);
            // The method's return value is discarded, so a message method written as an
            // IEnumerator (for example a coroutine Start) only builds its iterator here and none
            // of its body runs, where Unity would start it as a coroutine.
            if (m != null) Call(mb, m, args);
        }

        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args != null && args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
        }

        // The host's own report of an exception thrown by game code: always on stderr, whatever the game's logger says.
        internal static void Report(Exception e) { Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

        static List<MonoBehaviour> Running() => objects.ToList()
            .Where(g => !g.destroyed && g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).ToList();

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in Running())
                if (mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy)
                {
                    if (!mb.started) { mb.started = true; Send(mb, "Start"); }
                    if (mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, message);
                }
        }

        // ---- the frame ----
        public static void Frame()
        {
            Time.Advance(FrameTime);
            foreach (MonoBehaviour mb in Running())
                if (mb.onEnabled && !mb.started && !mb.destroyed && mb.go.activeInHierarchy) { mb.started = true; Send(mb, "Start"); }
            // In this stub, FixedUpdate runs exactly once per frame, and physics steps by that
            // frame's time; Unity runs FixedUpdate on its own fixed timestep, which can mean zero
            // or several calls in one frame.
            Each("FixedUpdate");
            Physics.Step(Time.deltaTime);
            Each("Update");
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner == null || co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (co.Ready) co.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Delayed d in invokes.Where(d => d.due <= Time.time).OrderBy(d => d.due).ToList())
            {
                invokes.Remove(d);
                if (d.owner.destroyed) continue;
                MethodInfo m = Find(d.owner.GetType(), d.method, Type.EmptyTypes);
                if (m == null) Debug.LogError("Trying to Invoke method: " + d.owner.GetType().Name + "." + d.method + " couldn't be called.");
                else Call(d.owner, m, null);
            }
            Each("LateUpdate");
            while (destroyQueue.Count > 0)
            {
                List<Object> batch = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            // at least a millisecond of real time a frame, so that network answers (real time) keep pace with game time
            for (int i = 0; i < n; i++) { Frame(); System.Threading.Thread.Sleep(1); }
        }

        // ---- input ----
        public static void Tap(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.down[0] = true;
            Frame();
            Input.up[0] = true;
            Frame();
        }

        public static void Drag(float x1, float y1, float x2, float y2)
        {
            Input.mousePosition = new Vector3(x1, y1, 0);
            Input.down[0] = true;
            Frame();
            for (int i = 1; i <= 8; i++)
            {
                Input.mousePosition = new Vector3(x1 + (x2 - x1) * i / 8f, y1 + (y2 - y1) * i / 8f, 0);
                Frame();
            }
            Input.up[0] = true;
            Frame();
        }

        public static void Key(KeyCode k)
        {
            Input.keysHeld.Add(k);
            Frame();
            Input.keysHeld.Remove(k);
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Running()) if (mb.awoken && !mb.destroyed) Send(mb, "OnApplicationPause", paused);
        }

        public static void Quit()
        {
            foreach (GameObject g in objects.ToList())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (mb.awoken && !mb.destroyed) Send(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }
}
