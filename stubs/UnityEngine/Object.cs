// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type[] types;
        public RequireComponent(params Type[] types) { this.types = types; }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float until;
        internal Coroutine waitFor;
        internal bool done;
        internal int frame = -1;

        // Runs until the next yield; nested enumerators run at once.
        internal void Advance()
        {
            frame = Time.frameCount;
            waitFor = null;
            while (stack.Count > 0)
            {
                var e = stack.Peek();
                try { if (!e.MoveNext()) { stack.Pop(); continue; } }
                catch (Exception x) { Debug.LogException(x); stack.Clear(); break; }
                object y = e.Current;
                if (y is IEnumerator n) { stack.Push(n); continue; }
                if (y is WaitForSeconds w) until = Time.time + w.seconds;
                else if (y is Coroutine c) waitFor = c;
                return;
            }
            done = true;
        }

        internal bool Ready => !done && frame != Time.frameCount && (waitFor == null || waitFor.done) && Time.time >= until - 1e-4f;
    }

    public class Object
    {
        string _name;
        internal bool destroyed;
        internal int gen = Engine.gen;

        public virtual string name { get => _name; set => _name = value; }

        internal static bool Dead(Object o) => o is null || o.destroyed || o.gen != Engine.gen;
        /// <summary>
        /// Two different destroyed objects compare equal here, and so do objects from before
        /// Engine.gen last changed; in Unity a destroyed object still keeps its instance ID, so it
        /// equals null but not another destroyed object.
        /// </summary>
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        /// <summary>
        /// This gives only the bare type name; Unity's ToString includes the namespace, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        internal Object CloneRaw()
        {
            var o = (Object)MemberwiseClone();
            o.gen = Engine.gen;
            o.destroyed = false;
            return o;
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);

        public static void Destroy(Object obj)
        {
            if (!Dead(obj) && !Engine.pending.Contains(obj)) Engine.pending.Add(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (Dead(go)) return;
            var t = go.transform;
            while (t.parent is not null) t = t.parent;
            // An object below a root marks its whole root here; Unity accepts only root objects,
            // or components on them, and for any other object it logs a warning and does nothing.
            t.gameObject.keep = true;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool active = true, live, keep;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, true) { Engine.roots.Add(this); }

        internal GameObject(string name, bool rect, bool live)
        {
            this.name = name;
            this.live = live;
            AddRaw(rect ? typeof(RectTransform) : typeof(Transform));
        }

        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool parentOn = transform.parent is null || transform.parent.gameObject.activeInHierarchy;
            active = value;
            if (!live || !parentOn || Dead(this)) return;
            if (value) Life.Activate(this); else Life.Deactivate(this);
        }

        internal Component AddRaw(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            return c;
        }

        internal void AddRequired()
        {
            foreach (var c in comps.ToArray())
                foreach (RequireComponent r in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var t in r.types)
                        if (t != null && GetComponent(t) is null) AddRaw(t);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in r.types)
                    if (rt != null && GetComponent(rt) is null) AddComponent(rt);
            var c = AddRaw(t);
            if (live && activeInHierarchy) Life.Wake(c);
            return c;
        }

        public Component GetComponent(Type t) => comps.FirstOrDefault(c => t.IsInstanceOfType(c) && !Dead(c));
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault(c => !Dead(c as Object));
        public T[] GetComponents<T>() => comps.OfType<T>().Where(c => !Dead(c as Object)).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            Collect(this, includeInactive, r);
            return r.ToArray();
        }

        static void Collect<T>(GameObject g, bool all, List<T> r)
        {
            if (!all && !g.activeInHierarchy) return;
            r.AddRange(g.GetComponents<T>());
            foreach (var ch in g.transform.children) Collect(ch.gameObject, all, r);
        }

        // Active objects only; "a/b" is a path (from a root when it starts with "/").
        public static GameObject Find(string name)
        {
            var segs = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (segs.Length == 0) return null;
            string rest = string.Join("/", segs.Skip(1));
            IEnumerable<Transform> cands = Engine.roots.Where(r => !Dead(r)).Select(r => r.transform);
            if (!name.StartsWith("/")) cands = cands.SelectMany(All);
            foreach (var t in cands)
            {
                if (t.name != segs[0] || !t.gameObject.activeInHierarchy) continue;
                var f = rest.Length == 0 ? t : t.Find(rest);
                if (f is not null && f.gameObject.activeInHierarchy) return f.gameObject;
            }
            return null;
        }

        static IEnumerable<Transform> All(Transform t) => new[] { t }.Concat(t.children.ToArray().SelectMany(All));

        public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string method, SendMessageOptions o) => SendMessage(method, null, o);
        public void SendMessage(string method, object value, SendMessageOptions o = SendMessageOptions.RequireReceiver)
        {
            // Life.Send searches every live component by method name, including built-in ones such
            // as Transform or Collider, so their own methods can be hit; Unity's SendMessage calls
            // only MonoBehaviours.
            if (!Life.Send(comps, method, value) && o == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver! (" + name + ")");
        }

        public void BroadcastMessage(string method) => BroadcastMessage(method, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string method, SendMessageOptions o) => BroadcastMessage(method, null, o);
        public void BroadcastMessage(string method, object value, SendMessageOptions o = SendMessageOptions.RequireReceiver)
        {
            if (!Life.Send(GetComponentsInChildren<Component>(), method, value) && o == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + method + " has no receiver! (" + name + ")");
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, onEnabled, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }

        public Component GetComponent(Type t) => go.GetComponent(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string method) => go.SendMessage(method);
        public void SendMessage(string method, SendMessageOptions o) => go.SendMessage(method, o);
        public void SendMessage(string method, object value, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.SendMessage(method, value, o);
        public void BroadcastMessage(string method) => go.BroadcastMessage(method);
        public void BroadcastMessage(string method, SendMessageOptions o) => go.BroadcastMessage(method, o);
        public void BroadcastMessage(string method, object value, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(method, value, o);
    }

    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (!go.live || Dead(this) || !go.activeInHierarchy) return;
                if (value) Life.Wake(this);
                else if (onEnabled) { onEnabled = false; Life.Call(this, "OnDisable"); }
            }
        }

        public bool isActiveAndEnabled => on && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> routines = new List<Coroutine>();

        /// <summary>
        /// This stub starts the routine even on an inactive object; Unity refuses to start a
        /// coroutine there and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine();
            c.stack.Push(routine);
            c.Advance();
            if (!c.done) routines.Add(c);
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Life.Method(GetType(), methodName);
            if (m != null && m.Invoke(this, null) is IEnumerator e) return StartCoroutine(e);
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in routines) c.done = true;
            routines.Clear();
        }
    }

    public class ScriptableObject : Object { }

    // Messages called by name on components (Awake, Update, SendMessage targets ...).
    internal static class Life
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags F = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(F).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.ContainsGenericParameters);
            return methods[(type, name)] = m;
        }

        internal static object Call(Component c, string name)
        {
            var m = Method(c.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return null;
            try { return m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        internal static bool Send(IEnumerable<Component> comps, string name, object value)
        {
            bool any = false;
            foreach (var c in comps.ToArray())
            {
                var m = Object.Dead(c) ? null : Method(c.GetType(), name);
                if (m == null) continue;
                any = true;
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                try { m.Invoke(c, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                catch (ArgumentException e) { Debug.LogException(e); }
            }
            return any;
        }

        static bool Enabled(Component c) => c is not Behaviour b || b.on;

        // Awake (once) and OnEnable for a component of an active live object.
        internal static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (!Object.Dead(c) && c.go.activeInHierarchy && Enabled(c) && !c.onEnabled) { c.onEnabled = true; Call(c, "OnEnable"); }
        }

        internal static void Activate(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
                if (!Object.Dead(c) && g.activeInHierarchy) Wake(c);
            foreach (var t in g.transform.children.ToArray())
                if (t.gameObject.active && g.activeInHierarchy) Activate(t.gameObject);
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable"); }
            }
            foreach (var t in g.transform.children.ToArray())
                if (t.gameObject.active) Deactivate(t.gameObject);
        }

        internal static void SetLive(GameObject g, bool v)
        {
            g.live = v;
            foreach (var t in g.transform.children) SetLive(t.gameObject, v);
        }

        // Destroy takes effect: OnDisable, OnDestroy, removal from the tree.
        internal static void DestroyNow(Object o)
        {
            if (Object.Dead(o)) return;
            // A Transform passed here goes through no branch and is left alone with no message;
            // Unity logs an error that a Transform can't be destroyed.
            if (o is GameObject g)
            {
                if (g.live && g.activeInHierarchy) Deactivate(g);
                CallDestroy(g);
                var p = g.transform.parent;
                if (p is not null) p.children.Remove(g.transform); else Engine.roots.Remove(g);
                MarkDead(g);
            }
            else if (o is Component c && c is not Transform)
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable"); }
                if (c.awoken) Call(c, "OnDestroy");
                c.go.comps.Remove(c);
                c.destroyed = true;
            }
            else if (o is not Component) o.destroyed = true;
        }

        static void CallDestroy(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
                if (c.awoken) { c.awoken = false; Call(c, "OnDestroy"); }
            foreach (var t in g.transform.children.ToArray()) CallDestroy(t.gameObject);
        }

        static void MarkDead(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.comps) { c.destroyed = true; if (c is MonoBehaviour mb) mb.StopAllCoroutines(); }
            foreach (var t in g.transform.children) MarkDead(t.gameObject);
        }
    }
}
