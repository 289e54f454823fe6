// Stand-in for the Unity engine: time, input, player prefs, resources, application, debug, screen and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameStep = 1f / 60f;
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime => FrameStep;
        public static float fixedDeltaTime { get; set; } = FrameStep;
        public static int frameCount { get; private set; }
        internal static void Advance()
        {
            frameCount++;
            // Game time grows by exactly 1/60 s times timeScale each Frame, unlike Unity, where
            // deltaTime is the measured length of the last frame; unscaledDeltaTime likewise stays
            // fixed.
            deltaTime = FrameStep * timeScale;
            time += deltaTime;
            unscaledTime += FrameStep;
        }
        internal static void Reset() { timeScale = 1; time = unscaledTime = deltaTime = 0; frameCount = 0; fixedDeltaTime = FrameStep; }
    }

    public enum KeyCode
    {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Escape, LeftArrow, RightArrow, UpArrow, DownArrow, Space, Return, Mouse0
    }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// Keys, touches and the mouse are set by the host before each frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();
        static int stampFrame = -1;
        static bool mouseHeld, mouseDown;
        public static Vector3 mousePosition;

        static void Expire()
        {
            if (stampFrame >= 0 && stampFrame < Time.frameCount)
            {
                down.Clear(); touches.Clear(); mouseDown = false; stampFrame = -1;
            }
        }
        /// Events set now belong to the next frame.
        static void Stamp() { Expire(); stampFrame = Time.frameCount + 1; }

        public static void Press(KeyCode k) { Stamp(); held.Add(k); down.Add(k); }
        public static void Release(KeyCode k) { held.Remove(k); }
        public static void Tap(Vector2 position)
        {
            Stamp();
            touches.Add(new Touch { phase = TouchPhase.Began, position = position });
            mouseDown = true;
            mousePosition = position;
        }
        public static void SetMouse(bool pressed, Vector3 position) { mouseHeld = pressed; mousePosition = position; }
        internal static void Reset() { held.Clear(); down.Clear(); touches.Clear(); mouseHeld = mouseDown = false; stampFrame = -1; mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0); }

        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) { Expire(); return down.Contains(k) && stampFrame <= Time.frameCount; }
        public static int touchCount { get { Expire(); return stampFrame <= Time.frameCount ? touches.Count : 0; } }
        public static Touch GetTouch(int i) => touches[i];
        public static bool GetMouseButton(int b) { Expire(); return b == 0 && (mouseHeld || (mouseDown && stampFrame <= Time.frameCount)); }
    }

    /// Kept in a JSON file under Application.persistentDataPath.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                if (data == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    data = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return data;
            }
        }

        /// <summary>
        /// Each setter writes the whole file at once through Save, unlike Unity, which keeps
        /// changes in memory until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Data[key] = (long)value; Save(); }
        public static void SetFloat(string key, float value) { Data[key] = (double)value; Save(); }
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && (v is long || v is double) ? Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Data.TryGetValue(key, out object v) && (v is long || v is double) ? Convert.ToSingle(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    /// TextAssets come from the Resources folder beside the program; prefabs are the host's.
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");
        public static void Register(string path, Object asset) => registered[path] = asset;

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out Object o) && type.IsInstanceOfType(o)) return o;
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (string ext in new[] { ".json", ".txt", ".xml", ".bytes", "" })
            {
                string file = Path.Combine(Folder, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { Android, IPhonePlayer, WebGLPlayer, LinuxPlayer }

    public static class Application
    {
        public static string version => Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0";
        public static string identifier => Environment.GetEnvironmentVariable("GAME_IDENTIFIER") ?? "com.studio.monstergame";
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "monstergame");
        /// <summary>
        /// Fixed values: the network always reads as reachable over a local network and the
        /// platform as Android, whatever machine runs this.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate = 60;
        public static bool QuitRequested { get; private set; }
        /// <summary>
        /// Prints the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }
        /// <summary>
        /// Only sets QuitRequested and prints a line, unlike Unity, where the player application
        /// closes.
        /// </summary>
        public static void Quit() { QuitRequested = true; Console.WriteLine("[application quit]"); }
        internal static void ResetQuit() => QuitRequested = false;
    }

    public static class Debug
    {
        public static bool Quiet = Environment.GetEnvironmentVariable("GAME_QUIET_LOG") == "1";
        public static void Log(object m) { if (!Quiet) Console.Error.WriteLine(m); }
        public static void LogWarning(object m) { if (!Quiet) Console.Error.WriteLine("Warning: " + m); }
        public static void LogError(object m) => Console.Error.WriteLine("Error: " + m);
        /// <summary>
        /// The drawing calls do nothing here, unlike Unity, which shows the lines in the editor's
        /// scene view.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c, float d, bool depthTest) { }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size that never changes, unlike Unity, which reports the real display.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    /// Nothing is rendered: a screenshot is a blank 1 x 1 PNG written where asked.
    public static class ScreenCapture
    {
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
        public static void CaptureScreenshot(string file)
        {
            string dir = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(file, BlankPng);
            Debug.Log("Screenshot " + file);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float a, float b) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        internal Scene(int h) { handle = h; }
        public string name => SceneManager.NameOf(handle);
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    /// Loading a scene runs the builder the host registered for its name.
    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<int, string> loaded = new Dictionary<int, string>();
        static readonly List<string> pending = new List<string>();
        static int next = 1, active, loading;

        public static event Action<Scene, Scene> activeSceneChanged;

        public static void RegisterBuilder(string name, Action build) => builders[name] = build;
        internal static int HandleForNewObjects => loading != 0 ? loading : active;
        internal static string NameOf(int h) => h == DontDestroyHandle ? "DontDestroyOnLoad" : loaded.TryGetValue(h, out string n) ? n : null;

        internal static void Reset()
        {
            loaded.Clear(); pending.Clear(); active = 0; loading = 0; next = 1;
            activeSceneChanged = null;
        }

        /// Builds the named scene now (the host's first scene).
        public static Scene LoadNow(string name)
        {
            int h = next++;
            loaded[h] = name;
            int previous = loading;
            loading = h;
            if (active == 0) active = h;
            EngineRuntime.BeginLoad();
            try { builders[name](); }
            finally { loading = previous; EngineRuntime.EndLoad(); }
            return new Scene(h);
        }

        public static void LoadScene(string name, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
            if (mode == LoadSceneMode.Single)
                foreach (int h in loaded.Keys.ToArray()) Unload(h);
            pending.Add(name);
        }

        internal static void ProcessPending()
        {
            foreach (string n in pending.ToArray()) { pending.Remove(n); LoadNow(n); }
        }

        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(p => p.Value == name).Key);
        public static bool SetActiveScene(Scene s)
        {
            if (!loaded.ContainsKey(s.handle)) return false;
            Scene old = new Scene(active);
            active = s.handle;
            activeSceneChanged?.Invoke(old, s);
            return true;
        }

        public static AsyncOperation UnloadSceneAsync(string name)
        {
            Unload(GetSceneByName(name).handle);
            // The scene's objects are destroyed before this returns, unlike Unity, where the
            // unload goes on over later frames.
            return new AsyncOperation();
        }

        static void Unload(int h)
        {
            if (!loaded.ContainsKey(h)) return;
            foreach (GameObject g in EngineRuntime.Live())
                if (g.transform.parent == null && g.sceneHandle == h) Object.DestroyImmediate(g);
            loaded.Remove(h);
            if (active == h)
            {
                Scene old = new Scene(h);
                active = loaded.Keys.FirstOrDefault();
                activeSceneChanged?.Invoke(old, new Scene(active));
            }
        }
    }
}
