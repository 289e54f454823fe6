// Stand-in for the Unity engine: behaviours, their life cycle, coroutines, Invoke and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [NonSerialized] bool enabledValue = true;
        [NonSerialized] internal bool awakened, enableCalled, started;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (go == null || !go.hierActive) return;
                if (value) HandleActivate(); else HandleDeactivate();
            }
        }
        public bool isActiveAndEnabled => enabledValue && go != null && go.hierActive && !destroyed;

        internal void HandleActivate()
        {
            if (destroyed) return;
            if (EngineRuntime.Loading) { EngineRuntime.QueueActivation(this); return; }
            if (!awakened)
            {
                awakened = true;
                EngineRuntime.Track(this);
                OnAwake();
                if (destroyed || !go.hierActive) return;
            }
            if (enabledValue && !enableCalled)
            {
                enableCalled = true;
                OnEnabled();
            }
        }
        internal void HandleDeactivate()
        {
            if (enableCalled)
            {
                enableCalled = false;
                OnDisabled();
            }
            if (!go.hierActive) OnObjectDeactivated();
        }
        internal virtual void OnAwake() { }
        internal virtual void OnEnabled() { }
        internal virtual void OnDisabled() { }
        internal virtual void OnObjectDeactivated() { }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// An operation starts done, with progress 1, so a coroutine that yields it never waits, unlike
    /// Unity, where it stays pending while its work runs.
    /// </summary>
    public class AsyncOperation : YieldInstruction { public bool isDone { get; internal set; } = true; public float progress => isDone ? 1 : 0; }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal string methodName;
        internal bool done;
        internal object wait;
        internal float until;
        internal long stepFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] internal List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();


        internal override void OnAwake() => Call("Awake");
        internal override void OnEnabled()
        {
            Call("OnEnable");
            if (!started) EngineRuntime.Track(this);
        }
        internal override void OnDisabled() => Call("OnDisable");
        internal override void OnObjectDeactivated() => StopAllCoroutines();

        internal bool Call(string method, object arg = null, bool withArg = false)
        {
            MethodInfo m = EngineRuntime.Method(GetType(), method, withArg);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e) StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError("Exception in " + GetType().Name + "." + method + ": " + ex.InnerException);
                if (EngineRuntime.RethrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
            return true;
        }

        internal bool CallMessage(string method, object value)
        {
            MethodInfo m = EngineRuntime.Method(GetType(), method, value != null) ?? EngineRuntime.Method(GetType(), method, value == null);
            if (m == null) return false;
            int n = m.GetParameters().Length;
            return Call(method, n == 0 ? null : value, n == 1);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!go.hierActive && !EngineRuntime.Loading)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = this };
            coroutines.Add(c);
            EngineRuntime.Step(c);
            return c;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineRuntime.Method(GetType(), methodName, false);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            Coroutine c = StartCoroutine((IEnumerator)m.Invoke(this, null));
            if (c != null) c.methodName = methodName;
            return c;
        }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineRuntime.Method(GetType(), methodName, true);
            Coroutine c = StartCoroutine((IEnumerator)m.Invoke(this, new[] { value }));
            if (c != null) c.methodName = methodName;
            return c;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.routine == routine) EngineRuntime.Stop(c);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == methodName) EngineRuntime.Stop(c);
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray()) EngineRuntime.Stop(c);
        }

        public void Invoke(string methodName, float time) => invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));

    }

    /// The engine's own loop: the host calls Frame() once per 1/60 s of game time.
    public static class EngineRuntime
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> tracked = new HashSet<MonoBehaviour>();
        static readonly List<Behaviour> pendingActivation = new List<Behaviour>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Coroutine> endOfFrame = new List<Coroutine>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static long counter;
        static int loadDepth;

        /// Tests set this so that an exception inside game code fails the test.
        public static bool RethrowExceptions;
        public static bool Loading => loadDepth > 0;
        public static event Action FrameEnded;

        static GameObject[] liveCache;
        internal static long Register(GameObject g) { objects.Add(g); liveCache = null; return counter++; }
        /// The live objects, kept until an object is made or destroyed.
        internal static GameObject[] Live()
        {
            if (liveCache == null) liveCache = objects.Where(o => !o.destroyed).ToArray();
            return liveCache;
        }
        public static IEnumerable<GameObject> AllObjects => Live();

        internal static void Track(MonoBehaviour b) { if (tracked.Add(b)) behaviours.Add(b); }
        internal static void Track(Behaviour b) { if (b is MonoBehaviour m) Track(m); }
        internal static void QueueActivation(Behaviour b) { if (!pendingActivation.Contains(b)) pendingActivation.Add(b); }

        /// While loading (building a scene), Awake and OnEnable wait until EndLoad, as when a scene file loads.
        public static void BeginLoad() => loadDepth++;
        public static void EndLoad()
        {
            if (--loadDepth > 0) return;
            var list = pendingActivation.ToArray();
            pendingActivation.Clear();
            foreach (Behaviour b in list)
                if (!b.destroyed && b.gameObject.hierActive) b.HandleActivate();
        }

        /// Marks a GameObject as a prefab: it is kept out of the scene and its scripts never run.
        public static GameObject MakePrefab(GameObject g)
        {
            g.prefabRoot = true;
            g.sceneHandle = SceneManager.DontDestroyHandle;
            g.RefreshActive();
            return g;
        }

        internal static MethodInfo Method(Type t, string name, bool withArg)
        {
            var key = (t, name, withArg);
            lock (methods)
            {
                if (methods.TryGetValue(key, out var m)) return m;
                for (Type x = t; x != null && x != typeof(MonoBehaviour) && m == null; x = x.BaseType)
                    m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == (withArg ? 1 : 0));
                return methods[key] = m;
            }
        }

        public static void ResetAll()
        {
            foreach (GameObject g in objects.ToArray()) if (!g.destroyed) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); tracked.Clear(); pendingActivation.Clear(); pendingDestroy.Clear(); endOfFrame.Clear();
            loadDepth = 0;
            Time.Reset();
            Random.Reseed();
            Input.Reset();
            SceneManager.Reset();
            Physics.Reset();
            Application.ResetQuit();
            AudioListener.volume = 1f;
            AudioSource.Played.Clear();
            WWW.Requested.Clear();
            AdColony.Ads.ClearListeners();
        }

        public static void Frame()
        {
            Time.Advance();
            SceneManager.ProcessPending();
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour b in list)
                if (!b.started && b.isActiveAndEnabled) { b.started = true; b.Call("Start"); }
            // FixedUpdate runs exactly once per Frame here, whatever Time.fixedDeltaTime holds,
            // unlike Unity, which runs it zero or more times per frame to keep a fixed physics
            // step.
            foreach (MonoBehaviour b in list) if (b.started && b.isActiveAndEnabled) b.Call("FixedUpdate");
            foreach (MonoBehaviour b in list) if (b.started && b.isActiveAndEnabled) b.Call("Update");
            foreach (MonoBehaviour b in list)
            {
                if (b.destroyed) continue;
                if (b.invokes.Count > 0)
                    foreach (var inv in b.invokes.ToArray())
                        if (inv.Value <= Time.time && b.invokes.Remove(inv)) b.Call(inv.Key);
                if (b.coroutines.Count > 0)
                    foreach (Coroutine c in b.coroutines.ToArray()) if (Ready(c)) Step(c);
            }
            foreach (Animator a in Animator.All.ToArray()) a.Advance();
            foreach (MonoBehaviour b in list) if (b.started && b.isActiveAndEnabled) b.Call("LateUpdate");
            foreach (Coroutine c in endOfFrame.ToArray()) { endOfFrame.Remove(c); if (!c.done) { c.wait = null; Step(c); } }
            ProcessDestroys();
            if (behaviours.Count > 64 && behaviours.Any(b => b.destroyed))
            {
                behaviours.RemoveAll(b => b.destroyed);
                tracked.RemoveWhere(b => b.destroyed);
                objects.RemoveAll(o => o.destroyed);
            }
            FrameEnded?.Invoke();
        }

        public static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) if (b.isActiveAndEnabled) b.Call(message, arg, true);
        }

        static bool Ready(Coroutine c)
        {
            if (c.done || c.stepFrame == Time.frameCount) return false;
            switch (c.wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= c.until;
                case WaitForSecondsRealtime _: return Time.unscaledTime >= c.until;
                case WaitForEndOfFrame _: return false;
                case Coroutine inner: return inner.done;
                case AsyncOperation op: return op.isDone;
                case WWW w: return w.isDone;
                default: return true;
            }
        }

        internal static void Step(Coroutine c)
        {
            if (c.done) return;
            c.stepFrame = Time.frameCount;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception ex)
            {
                Debug.LogError("Exception in coroutine of " + c.owner.GetType().Name + ": " + ex);
                Stop(c);
                if (RethrowExceptions) throw;
                return;
            }
            if (!more) { Stop(c); return; }
            object y = c.routine.Current;
            c.wait = y;
            switch (y)
            {
                case WaitForSeconds w: c.until = Time.time + w.seconds; break;
                case WaitForSecondsRealtime w: c.until = Time.unscaledTime + w.seconds; break;
                case WaitForEndOfFrame _: endOfFrame.Add(c); break;
                case IEnumerator e:
                    {
                        var inner = new Coroutine { routine = e, owner = c.owner };
                        c.owner.coroutines.Add(inner);
                        c.wait = inner;
                        Step(inner);
                        break;
                    }
            }
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
            endOfFrame.Remove(c);
        }

        internal static void ScheduleDestroy(Object o, float t) => pendingDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t));

        static void ProcessDestroys()
        {
            foreach (var p in pendingDestroy.ToArray())
                if (p.Value <= Time.time)
                {
                    pendingDestroy.Remove(p);
                    if (!p.Key.destroyed) DestroyNow(p.Key);
                }
        }

        internal static void DestroyNow(Object o)
        {
            switch (o)
            {
                case GameObject g:
                    {
                        foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                        foreach (Component c in g.components.ToArray()) DestroyComponent(c, g.hierActive);
                        g.hierActive = false;
                        g.destroyed = true;
                        liveCache = null;
                        if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                        break;
                    }
                case Transform t: DestroyNow(t.gameObject); break;
                case Component c:
                    DestroyComponent(c, c.gameObject.hierActive);
                    c.gameObject.components.Remove(c);
                    break;
                default: o.destroyed = true; break;
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && active && b.enabled) b.HandleDeactivate();
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.awakened) mb.Call("OnDestroy");
            }
            c.destroyed = true;
            if (c is Animator an) Animator.All.Remove(an);
            if (c is Collider col) Physics.Forget(col);
            if (c is Rigidbody rb) Physics.Forget(rb);
        }

        internal static Object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            foreach (var f in original.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(copy, f.GetValue(original));
            copy.destroyed = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
