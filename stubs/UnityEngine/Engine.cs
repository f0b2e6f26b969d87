// Stand-in for Unity's player loop and static services (Time, Input, Debug, Application, PlayerPrefs, scenes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // The control surface for the host and tests: reset, frames, and what the game asked of the device.
    public static class Engine
    {
        public static string AssetsRoot = Path.Combine(AppContext.BaseDirectory, "Assets");
        public static event Action Ticked, Resetting;
        public static List<string> Errors = new List<string>(), OpenedUrls = new List<string>();
        public static int Vibrations;
        public static IEnumerable<GameObject> Roots => roots.Where(r => r).ToList();

        internal static int gen;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Object> pending = new List<Object>();
        internal static string pendingScene, sceneName = "";
        internal static bool inStep;

        public static void Reset(string persistentDataPath)
        {
            gen++;
            roots.Clear();
            pending.Clear();
            pendingScene = null;
            sceneName = "";
            inStep = false;
            Time.time = 0; Time.frameCount = 0;
            Input.Clear();
            Application.persistentDataPath = persistentDataPath;
            Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Load();
            Errors.Clear(); OpenedUrls.Clear(); Vibrations = 0;
            Resources.Clear();
            Resetting?.Invoke();
        }

        public static void Run(float seconds)
        {
            // Frames come at a fixed 60 per second: 0.5 s gives 30 Step calls.
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Step();
        }

        public static void Step()
        {
            inStep = true;
            try
            {
                Time.frameCount++;
                // Time advances exactly 1/60 s per frame whatever the real frame took, unlike
                // Unity's measured time; deltaTime is fixed to match.
                Time.time = (float)(Time.frameCount / 60.0);
                var all = new List<Component>();
                foreach (var r in roots.ToArray()) Collect(r, all);
                foreach (var c in all)
                    if (!c.started && Ok(c))
                    {
                        c.started = true;
                        if (Life.Call(c, "Start") is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
                    }
                // FixedUpdate runs once per frame here; Unity runs it zero or more times per frame
                // on its own fixed step.
                Phase(all, "FixedUpdate");
                Phase(all, "Update");
                if (Ticked != null)
                    foreach (Action a in Ticked.GetInvocationList())
                        try { a(); } catch (Exception e) { Debug.LogException(e); }
                foreach (var mb in all.OfType<MonoBehaviour>())
                    foreach (var co in mb.routines.ToArray())
                        if (co.Ready && mb.go.activeInHierarchy && !Object.Dead(mb)) co.Advance();
                foreach (var mb in all.OfType<MonoBehaviour>()) mb.routines.RemoveAll(co => co.done);
                Phase(all, "LateUpdate");
                // OnDrawGizmos and OnGUI each run once per frame; Unity draws gizmos only in the
                // editor and calls OnGUI once per GUI event.
                Phase(all, "OnDrawGizmos");
                Phase(all, "OnGUI");
                EndOfFrame();
            }
            finally { inStep = false; }
        }

        static bool Ok(Component c) => !Object.Dead(c) && c.awoken && (c is not Behaviour b || b.on) && c.go.activeInHierarchy;

        static void Phase(List<Component> all, string name)
        {
            foreach (var c in all)
                if (c.started && Life.Method(c.GetType(), name) != null && Ok(c)) Life.Call(c, name);
        }

        static void Collect(GameObject g, List<Component> all)
        {
            if (!g.active || Object.Dead(g)) return;
            all.AddRange(g.comps);
            foreach (var t in g.transform.children.ToArray()) Collect(t.gameObject, all);
        }

        static void EndOfFrame()
        {
            for (int guard = 0; guard < 100 && (pending.Count > 0 || pendingScene != null); guard++)
            {
                while (pending.Count > 0)
                {
                    var p = pending[0];
                    pending.RemoveAt(0);
                    Life.DestroyNow(p);
                }
                if (pendingScene != null)
                {
                    var s = pendingScene;
                    pendingScene = null;
                    LoadNow(s);
                }
            }
        }

        internal static void LoadNow(string name)
        {
            foreach (var r in roots.ToArray())
                if (!r.keep) Life.DestroyNow(r);
            sceneName = name;
            Loader.LoadScene(name);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => 1f / 60f;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

    // Fed by the host: a key or mouse event set now is seen during the next frame.
    public static class Input
    {
        static readonly Dictionary<KeyCode, int> keys = new Dictionary<KeyCode, int>();
        static int upFrame = -1;
        public static Vector3 mousePosition { get; private set; }

        internal static void Clear() { keys.Clear(); upFrame = -1; mousePosition = Vector3.zero; }
        public static void SetKey(KeyCode k) => keys[k] = Time.frameCount + 1;

        public static void SetMouse(Vector3 pos, bool up)
        {
            mousePosition = pos;
            if (up) upFrame = Time.frameCount + 1;
        }

        public static bool GetKeyDown(KeyCode k) => keys.TryGetValue(k, out int f) && f == Time.frameCount;
        /// <summary>
        /// Only button 0 is tracked; other buttons always report false, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonUp(int b) => b == 0 && upFrame == Time.frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
            Engine.Errors.Add("" + message);
        }

        public static void LogException(Exception e)
        {
            Console.WriteLine("Exception: " + e);
            Engine.Errors.Add(e.ToString());
        }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-standin");
        /// <summary>
        /// Ignored here: frames advance only through Step.
        /// </summary>
        public static int targetFrameRate = -1;

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
            Engine.OpenedUrls.Add(url);
        }
    }

    public static class Handheld
    {
        public static void Vibrate() => Engine.Vibrations++;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                // A random id stored under persistentDataPath, so it changes with the data path;
                // Unity derives it from the device.
                string f = Path.Combine(Application.persistentDataPath, "device_id");
                if (!File.Exists(f)) { Directory.CreateDirectory(Application.persistentDataPath); File.WriteAllText(f, Guid.NewGuid().ToString("N")); }
                return File.ReadAllText(f).Trim();
            }
        }
    }

    // Kept in persistentDataPath/PlayerPrefs.json, written on every Set and on Save.
    public static class PlayerPrefs
    {
        internal class Store
        {
            public Dictionary<string, string> s { get; set; } = new Dictionary<string, string>();
        }

        static Store data = new Store();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load() =>
            data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
        }

        public static bool HasKey(string k) => data.s.ContainsKey(k);
        public static string GetString(string k, string d = "") => data.s.TryGetValue(k, out var v) ? v : d;
        /// <summary>
        /// Each set writes the file at once; Unity writes only on Save or at quit.
        /// </summary>
        public static void SetString(string k, string v) { data.s[k] = v; Save(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // At the end of the running frame, or at once outside a frame.
        public static void LoadScene(string sceneName)
        {
            if (Engine.inStep) Engine.pendingScene = sceneName;
            else Engine.LoadNow(sceneName);
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };
    }
}
