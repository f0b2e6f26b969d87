// Stand-in for Unity's scene/prefab deserialisation (JSON trees under Assets/) and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Loader
    {
        internal class Ctx
        {
            public List<GameObject> roots = new List<GameObject>();
            public List<(object, JsonElement)> fill = new List<(object, JsonElement)>();
        }

        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static void LoadScene(string name)
        {
            string file = Path.Combine(Engine.AssetsRoot, "Scenes", name + ".json");
            if (!File.Exists(file)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: " + file); return; }
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            var ctx = new Ctx();
            foreach (var n in doc.RootElement.GetProperty("roots").EnumerateArray()) ctx.roots.Add(Build(n, null, ctx));
            Fill(ctx);
            foreach (var r in ctx.roots) { Life.SetLive(r, true); Engine.roots.Add(r); }
            foreach (var r in ctx.roots) if (r.active && !Object.Dead(r)) Life.Activate(r);
        }

        internal static GameObject Build(JsonElement n, Transform parent, Ctx ctx)
        {
            var go = new GameObject(n.GetProperty("name").GetString(), Bool(n, "rect"), false);
            var t = go.transform;
            if (n.TryGetProperty("active", out var a)) go.active = a.GetBoolean();
            if (n.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (parent is not null) { t.par = parent; parent.children.Add(t); }
            if (n.TryGetProperty("pos", out var v)) t.localPosition = (Vector3)Value(v, typeof(Vector3), ctx, null);
            if (n.TryGetProperty("rot", out v)) t.localEulerAngles = (Vector3)Value(v, typeof(Vector3), ctx, null);
            if (n.TryGetProperty("scale", out v)) t.localScale = (Vector3)Value(v, typeof(Vector3), ctx, null);
            if (n.TryGetProperty("size", out v) && t is RectTransform rt) rt.sizeDelta = (Vector2)Value(v, typeof(Vector2), ctx, null);
            if (n.TryGetProperty("c", out var cs))
            {
                foreach (var c in cs.EnumerateArray())
                {
                    string tn = c.GetProperty("type").GetString();
                    var type = FindType(tn, typeof(Component));
                    if (type == null) { Debug.LogError("Unknown component type " + tn + " on " + go.name); continue; }
                    ctx.fill.Add((typeof(Transform).IsAssignableFrom(type) ? t : go.AddRaw(type), c));
                }
                go.AddRequired();
            }
            if (n.TryGetProperty("children", out var ch))
                foreach (var c in ch.EnumerateArray()) Build(c, t, ctx);
            return go;
        }

        static bool Bool(JsonElement n, string key) => n.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.True;

        internal static void Fill(Ctx ctx)
        {
            foreach (var (o, el) in ctx.fill)
                foreach (var p in el.EnumerateObject())
                {
                    if (p.Name == "type") continue;
                    if (p.Name == "enabled" && o is Behaviour b) b.on = p.Value.ValueKind != JsonValueKind.False;
                    else SetMember(o, p.Name, p.Value, ctx);
                }
        }

        internal static Type FindType(string name, Type baseType)
        {
            if (types.TryGetValue(name, out var t) && t != null && baseType.IsAssignableFrom(t)) return t;
            var asms = new List<Assembly>();
            try { asms.Add(Assembly.Load("Game")); } catch { }
            asms.Add(typeof(Engine).Assembly);
            asms.AddRange(AppDomain.CurrentDomain.GetAssemblies());
            foreach (var a in asms.Distinct())
            {
                Type[] ts;
                try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
                t = ts.FirstOrDefault(x => x.Name == name && baseType.IsAssignableFrom(x) && !x.IsAbstract);
                if (t != null) return types[name] = t;
            }
            return null;
        }

        // Keys set fields (any visibility, also inherited) or public settable properties.
        internal static void SetMember(object o, string key, JsonElement v, Ctx ctx)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(key, All);
                if (f != null && !f.IsStatic) { f.SetValue(o, Value(v, f.FieldType, ctx, f.GetValue(o))); return; }
            }
            var p = o.GetType().GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
            if (p != null && p.CanWrite) { p.SetValue(o, Value(v, p.PropertyType, ctx, p.CanRead ? p.GetValue(o) : null)); return; }
            Debug.LogError("No member " + key + " on " + o.GetType().Name);
        }

        static float[] Floats(JsonElement v) => v.EnumerateArray().Select(e => e.GetSingle()).ToArray();
        static float At(float[] f, int i, float d) => i < f.Length ? f[i] : d;

        internal static object Value(JsonElement v, Type t, Ctx ctx, object cur)
        {
            var k = v.ValueKind;
            if (k == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return k == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return k == JsonValueKind.True || (k == JsonValueKind.Number && v.GetDouble() != 0);
            if (t.IsEnum) return k == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal))
                return Convert.ChangeType(k == JsonValueKind.String ? double.Parse(v.GetString(), CultureInfo.InvariantCulture) : v.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(object)) return Plain(v);
            if (t == typeof(Vector2)) { var f = Floats(v); return new Vector2(f[0], f[1]); }
            if (t == typeof(Vector3)) { var f = Floats(v); return new Vector3(f[0], f[1], At(f, 2, 0)); }
            if (t == typeof(Color)) { var f = Floats(v); return new Color(f[0], f[1], f[2], At(f, 3, 1)); }
            if (t == typeof(Quaternion)) { var f = Floats(v); return Quaternion.Euler(f[0], f[1], At(f, 2, 0)); }
            if (t == typeof(Rect)) { var f = Floats(v); return new Rect(f[0], f[1], f[2], f[3]); }
            if (typeof(UnityEventBase).IsAssignableFrom(t))
            {
                var ev = (UnityEventBase)(cur ?? Activator.CreateInstance(t, true));
                foreach (var c in v.EnumerateArray())
                    ev.calls.Add(new PersistentCall
                    {
                        target = Ref(c.GetProperty("target").GetString(), typeof(GameObject), ctx) as GameObject,
                        method = c.GetProperty("method").GetString(),
                        arg = c.TryGetProperty("arg", out var a) ? Plain(a) : null
                    });
                return ev;
            }
            if (typeof(Object).IsAssignableFrom(t)) return Ref(v.GetString(), t, ctx);
            if (t.IsArray)
            {
                var items = v.EnumerateArray().Select(e => Value(e, t.GetElementType(), ctx, null)).ToArray();
                var arr = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in v.EnumerateArray()) list.Add(Value(e, t.GetGenericArguments()[0], ctx, null));
                return list;
            }
            var o = cur ?? New(t);
            foreach (var p in v.EnumerateObject()) SetMember(o, p.Name, p.Value, ctx);
            return o;
        }

        internal static object New(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static object Plain(JsonElement v) => v.ValueKind switch
        {
            JsonValueKind.Number => v.TryGetInt32(out int i) ? i : (object)v.GetSingle(),
            JsonValueKind.String => v.GetString(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null
        };

        // "@Root/child" inside the same file, or "res:path" / "res:atlas#sprite" from Resources.
        static Object Ref(string s, Type t, Ctx ctx)
        {
            if (s == null) return null;
            if (s.StartsWith("res:"))
            {
                var parts = s.Substring(4).Split('#');
                if (parts.Length > 1) return Resources.LoadAll<Sprite>(parts[0]).FirstOrDefault(x => x.name == parts[1]);
                var r = Resources.Load(parts[0], t);
                if (r is null) Debug.LogError("Missing resource " + s);
                return r;
            }
            if (s.StartsWith("@"))
            {
                var segs = s.Substring(1).Split('/', StringSplitOptions.RemoveEmptyEntries);
                var root = ctx.roots.FirstOrDefault(r => segs.Length > 0 && r.name == segs[0]);
                var tr = root?.transform.Find(string.Join("/", segs.Skip(1)));
                if (tr is null) { Debug.LogError("Missing object " + s); return null; }
                if (t == typeof(GameObject) || t == typeof(Object)) return tr.gameObject;
                return tr.gameObject.GetComponent(t);
            }
            Debug.LogError("Bad reference " + s);
            return null;
        }
    }

    // Instantiate: a deep copy of the tree; references into the copied tree point at the copies.
    internal static class Cloner
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object orig, Vector3? pos, Quaternion? rot)
        {
            if (Object.Dead(orig)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = orig as GameObject ?? (orig as Component)?.gameObject;
            if (src is null)
            {
                var o = orig.CloneRaw();
                o.name = orig.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var copy = Tree(src, null, map, pairs);
            foreach (var (a, b) in pairs) { Fields(a, b, map, 0); if (a is Behaviour x) ((Behaviour)b).on = x.on; }
            copy.name = src.name + "(Clone)";
            if (pos.HasValue) { copy.transform.localPosition = pos.Value; copy.transform.localRotation = rot.Value; }
            Life.SetLive(copy, true);
            Engine.roots.Add(copy);
            if (copy.active) Life.Activate(copy);
            return (Object)map[orig];
        }

        static GameObject Tree(GameObject g, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var n = new GameObject(g.name, g.transform is RectTransform, false) { active = g.active, tag = g.tag };
            map[g] = n;
            if (parent is not null) { n.transform.par = parent; parent.children.Add(n.transform); }
            foreach (var c in g.comps)
            {
                var nc = c is Transform ? n.transform : n.AddRaw(c.GetType());
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (var ch in g.transform.children) Tree(ch.gameObject, n.transform, map, pairs);
            return n;
        }

        // Copies what Unity serialises: public and [SerializeField] fields, also inherited.
        static void Fields(object a, object b, Dictionary<object, object> map, int depth)
        {
            for (var t = a.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (Serialized(f)) f.SetValue(b, Copy(f.GetValue(a), map, depth));
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) return false;
            var t = f.FieldType;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>)) return false;
            // Fields declared as object count as serialised here and are copied, unlike Unity,
            // which does not serialise fields of that type, so its Instantiate does not carry them
            // over.
            return t.IsValueType || t == typeof(string) || t == typeof(object) || t.IsArray || t.IsGenericType
                || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false) || typeof(UnityEventBase).IsAssignableFrom(t);
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            // A null field of a [Serializable] plain class stays null in the copy here, unlike
            // Unity, whose serializer keeps no null for such classes and gives the clone a new
            // default instance.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            if (v is Array a)
            {
                var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth), i);
                return r;
            }
            if (v is IList l)
            {
                var r = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) r.Add(Copy(x, map, depth));
                return r;
            }
            if (depth > 8) return null;
            var c = Loader.New(v.GetType());
            Fields(v, c, map, depth + 1);
            return c;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Sprite[]> sprites = new Dictionary<string, Sprite[]>();

        internal static void Clear() { cache.Clear(); sprites.Clear(); }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type t)
        {
            var main = Main(path, t);
            if (main is null) return null;
            if (main is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
            if (t == typeof(Sprite) && main is Texture2D) return sprites.TryGetValue(path, out var s) ? s.FirstOrDefault() : null;
            return t.IsInstanceOfType(main) ? main : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).OfType<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static Object[] LoadAll(string path, Type t)
        {
            string full = Path.Combine(Engine.AssetsRoot, "Resources", path);
            if (Directory.Exists(full))
                return Directory.GetFiles(full, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                    .Select(f => Path.ChangeExtension(Path.GetRelativePath(Path.Combine(Engine.AssetsRoot, "Resources"), f), null).Replace('\\', '/'))
                    .Distinct().SelectMany(p => LoadAll(p, t)).ToArray();
            var main = Main(path, t);
            if (main is null) return new Object[0];
            var all = new List<Object> { main };
            if (sprites.TryGetValue(path, out var s)) all.AddRange(s);
            return all.Where(t.IsInstanceOfType).ToArray();
        }

        // The file's main asset (cached per path): prefab, table, controller, texture (with sprites) or clip.
        static Object Main(string path, Type t)
        {
            if (cache.TryGetValue(path, out var m) && !Object.Dead(m)) return m;
            string b = Path.Combine(Engine.AssetsRoot, "Resources", path), name = Path.GetFileName(path);
            if (File.Exists(b + ".json"))
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(b + ".json"));
                var r = doc.RootElement;
                var ctx = new Loader.Ctx();
                if (r.TryGetProperty("name", out _))
                {
                    var g = Loader.Build(r, null, ctx);
                    ctx.roots.Add(g);
                    cache[path] = g;
                    Loader.Fill(ctx);
                    return g;
                }
                if (r.TryGetProperty("sprites", out var list))
                {
                    var tex = new Texture2D { name = name };
                    sprites[path] = list.EnumerateArray().Select(e => new Sprite
                    {
                        name = e[0].GetString(),
                        rect = new Rect(0, 0, e[1].GetSingle(), e[2].GetSingle()),
                        texture = tex
                    }).ToArray();
                    tex.width = (int)sprites[path].Select(s => s.rect.width).DefaultIfEmpty(0).Max();
                    tex.height = (int)sprites[path].Sum(s => s.rect.height);
                    return cache[path] = tex;
                }
                if (r.TryGetProperty("controller", out var c))
                    return cache[path] = new RuntimeAnimatorController
                    {
                        name = c.GetString(),
                        length = r.TryGetProperty("length", out var len) ? len.GetSingle() : 0
                    };
                var type = typeof(ScriptableObject).IsAssignableFrom(t) && t != typeof(ScriptableObject) ? t : Loader.FindType(name, typeof(ScriptableObject));
                if (type == null) { Debug.LogError("No ScriptableObject class for " + path); return null; }
                var so = (ScriptableObject)Activator.CreateInstance(type, true);
                so.name = name;
                ctx.fill.Add((so, r));
                Loader.Fill(ctx);
                return cache[path] = so;
            }
            if (File.Exists(b + ".png") || File.Exists(b + ".jpg"))
            {
                var bytes = File.ReadAllBytes(File.Exists(b + ".png") ? b + ".png" : b + ".jpg");
                var tex = new Texture2D { name = name };
                // Width and height are read only from a PNG header, so a .jpg file gives a 0-by-0
                // texture and a 0-by-0 sprite here, unlike Unity, which imports the image's real
                // size.
                if (bytes.Length >= 24 && bytes[1] == 'P')
                {
                    tex.width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
                    tex.height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
                }
                sprites[path] = new[] { new Sprite { name = name, rect = new Rect(0, 0, tex.width, tex.height), texture = tex } };
                return cache[path] = tex;
            }
            // The clip carries only its name and the .wav content is never read, unlike Unity,
            // which imports the audio data.
            if (File.Exists(b + ".wav"))
                return cache[path] = new AudioClip { name = name };
            return null;
        }
    }
}
