// Stands in for the Unity engine: the object model (Object with fake-null, GameObject, Component, Behaviour,
// MonoBehaviour with coroutines and Invoke, Transform hierarchy, ScriptableObject) and Instantiate/Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model for code run outside the engine. Instantiate works in two
    /// passes: CloneTree builds matching objects, transforms and components, recording each
    /// original-to-copy pair in a map, and then Cloner copies serialized fields so that references
    /// into the copied tree point at the copies. The root copy is then placed and parented, and it
    /// is passed to Host for activation only if it ends up active in the hierarchy.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string _name = "";

        public string name
        {
            get => this is Component c && c.go != null ? c.go._name : _name;
            set { if (this is Component c && c.go != null) c.go._name = value; else _name = value ?? ""; }
        }

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where the object is kept alive when another
        /// scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
        public static void Destroy(Object obj) { if ((object)obj != null) Host.destroyQueue.Add(obj); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Clone(original, null, true, (position, rotation));

        static T Clone<T>(T original, Transform parent, bool stays, (Vector3, Quaternion)? at) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original is GameObject g ? g : (original as Component)?.go;
            var map = new Dictionary<Object, Object>();
            if (src == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Cloner.CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            GameObject root = CloneTree(src, map);
            foreach (var pair in map.ToList()) if (pair.Key is Component) Cloner.CopyFields(pair.Key, pair.Value, map);
            root.name = src.name + "(Clone)";
            Transform t = root.transform;
            if (at != null) { t.position = at.Value.Item1; t.rotation = at.Value.Item2; }
            if (parent != null) t.SetParent(parent, stays);
            if (root.activeInHierarchy) Host.Activate(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.active = src.active;
            go.tag = src.tag;
            map[src] = go;
            if (src.transform is RectTransform) go.AddComponentQuiet(typeof(RectTransform));
            map[src.transform] = go.transform;
            foreach (Component c in src.components.Skip(1))
                map[c] = go.AddComponentQuiet(c.GetType());
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform._parent = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }
    }

    // Copies serialized state the way Unity's Instantiate does: public or [SerializeField] fields (and the engine's
    // own component state); references into the copied hierarchy point at the copy; [Serializable] classes deep-copied.
    static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Assembly Engine = typeof(Object).Assembly;

        internal static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsLiteral &&
            (f.DeclaringType.Assembly == Engine || !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
             (f.IsPublic || f.IsDefined(typeof(SerializeField), false)));

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f)) continue;
                    object v = Copy(f.GetValue(src), f.FieldType, map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        static object Copy(object v, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object r) ? r : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (depth > 10) return Skip;
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate part in d.GetInvocationList())
                {
                    Delegate p = part;
                    if (part.Target is Object target && map.TryGetValue(target, out Object nt))
                        p = Delegate.CreateDelegate(part.GetType(), nt, part.Method);
                    result = Delegate.Combine(result, p);
                }
                return result;
            }
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = Copy(a.GetValue(i), t.GetElementType(), map, depth + 1); na.SetValue(e == Skip ? null : e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) { object c = Copy(e, t.GetGenericArguments()[0], map, depth + 1); nl.Add(c == Skip ? null : c); }
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly || t.Assembly == Engine && !typeof(IEnumerable).IsAssignableFrom(t))
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return Skip;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true, isAsset;
        [NonSerialized] string _tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AddComponentQuiet(typeof(Transform));
            Host.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get => _tag; set => _tag = value; }
        public bool CompareTag(string t) => _tag == t;
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was == activeInHierarchy) return;
            if (value) Host.Activate(this); else Host.Deactivate(this);
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T mine = GetComponent<T>();
            if (mine != null) return mine;
            foreach (Transform child in transform.children) { T found = child.gameObject.GetComponentInChildren<T>(); if (found != null) return found; }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t._parent)
                if (t.gameObject.activeInHierarchy) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.type != null && GetComponent(rc.type) == null) AddComponent(rc.type);
            Component c = AddComponentQuiet(type);
            if (c is MonoBehaviour mb && activeInHierarchy) Host.Wake(mb);
            return c;
        }

        internal Component AddComponentQuiet(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type) && components.Count > 0)
            {
                Transform old = transform;
                if (type.IsInstanceOfType(old)) return old;
                var rt = (Transform)Activator.CreateInstance(type, true);
                rt.go = this;
                rt._localPosition = old._localPosition; rt._localRotation = old._localRotation; rt._localScale = old._localScale;
                rt._parent = old._parent;
                rt.children.AddRange(old.children);
                foreach (Transform ch in rt.children) ch._parent = rt;
                if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = rt;
                components[0] = rt;
                old.destroyed = true;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in Host.objects)
                if (g.activeInHierarchy && (name.Contains('/') ? ("/" + Host.PathOf(g)).EndsWith(name.StartsWith("/") ? name : "/" + name) : g.name == name)) return g;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in Host.objects) if (g.activeInHierarchy && g._tag == tag) return g;
            return null;
        }

    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && go != null && go.activeInHierarchy && !Host.building)
                {
                    if (value && !mb.onEnabled) { mb.onEnabled = true; Host.Send(mb, "OnEnable"); }
                    else if (!value && mb.onEnabled) { mb.onEnabled = false; Host.Send(mb, "OnDisable"); }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, onEnabled, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (go == null || !go.activeInHierarchy || go.isAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, root = routine };
            co.stack.Push(routine);
            Host.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in Host.coroutines) if (c.owner == this && c.root == routine) c.done = true; }
        public void StopAllCoroutines() { foreach (Coroutine c in Host.coroutines) if (c.owner == this) c.done = true; }

        public void Invoke(string methodName, float time) =>
            Host.invokes.Add(new Host.Delayed { owner = this, method = methodName, due = Time.time + time });
        public void CancelInvoke() { Host.invokes.RemoveAll(d => d.owner == this); }
        public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(d => d.owner == this && d.method == methodName); }
    }

    public class Transform : Component
    {
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        /// <summary>
        /// Write-only in this stub, unlike Unity, where eulerAngles can also be read back from the
        /// rotation.
        /// </summary>
        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }
        internal Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? v : _parent.TransformPoint(v);
        }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(_localRotation) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void Rotate(Vector3 euler) => Rotate(euler.x, euler.y, euler.z);
        public void Rotate(float x, float y, float z) => _localRotation = (_localRotation * Quaternion.Euler(x, y, z)).Normalized();
        public void Rotate(Vector3 axis, float angle) => _localRotation = (_localRotation * Quaternion.AngleAxis(angle, axis)).Normalized();
        public void LookAt(Transform target) => LookAt(target.position);
        void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || p == _parent) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (p != null && p.go.isAsset && !go.isAsset) Host.MakeAsset(go);
            bool now = go.activeInHierarchy;
            if (was && !now) Host.Deactivate(go);
            else if (!was && now) Host.Activate(go);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        internal Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition
        {
            get => new Vector2(_localPosition.x, _localPosition.y);
            set => _localPosition = new Vector3(value.x, value.y, _localPosition.z);
        }
        /// <summary>
        /// Always centred on the local origin and sized by sizeDelta, unlike Unity, where the rect
        /// also depends on the pivot and anchors.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// Only constructs the object, unlike Unity, where CreateInstance also calls the new
        /// instance's Awake and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal float waitUntil = float.MinValue;
        internal Coroutine waitFor;
        internal int steppedFrame = -1;

        // Runs the routine up to its next yield: nested IEnumerators (and custom yield instructions) run in place.
        internal void Step()
        {
            steppedFrame = Time.frameCount;
            waitUntil = float.MinValue;
            waitFor = null;
            while (!done)
            {
                if (stack.Count == 0) { done = true; return; }
                IEnumerator e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { done = true; Host.Report(ex); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                object cur = e.Current;
                if (cur is WaitForSeconds w) { waitUntil = Time.time + w.seconds; return; }
                if (cur is Coroutine c) { waitFor = c; return; }
                if (cur is IEnumerator nested) { stack.Push(nested); continue; }
                return;
            }
        }

        internal bool Ready => !done && steppedFrame != Time.frameCount && Time.time >= waitUntil && (waitFor == null || waitFor.done);
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float waitTime;
        float until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < until;
                if (!wait) Reset();
                return wait;
            }
        }
        public override void Reset() { until = -1; }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Fixed at true in this stub, unlike Unity, which reports false until the operation
        /// finishes.
        /// </summary>
        public bool isDone => true;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object _asset;
        public Object asset => _asset;
    }
}
