// Stand-in for the Unity engine: cameras, lights, renderers, materials, audio, particles and the Animator.
// Nothing is drawn or heard: each keeps its state so that the game's code runs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum TransparencySortMode { Default, Perspective, Orthographic }
    public enum LightShadows { None, Hard, Soft }

    public class Camera : Behaviour
    {
        public float orthographicSize = 30f;
        public bool orthographic = true;
        public float aspect = (float)Screen.width / Screen.height;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public RenderTexture targetTexture;
        public TransparencySortMode transparencySortMode;

        /// The enabled camera tagged MainCamera.
        static Camera mainCache;
        static int mainFrame = -1;
        public static Camera main
        {
            get
            {
                if (mainFrame == Time.frameCount && mainCache != null && mainCache.isActiveAndEnabled) return mainCache;
                mainFrame = Time.frameCount;
                mainCache = Find();
                return mainCache;
            }
        }

        static Camera Find()
        {
            foreach (GameObject g in EngineRuntime.Live())
                if (g.hierActive && g.tag == "MainCamera")
                {
                    Camera c = g.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
            return null;
        }

        /// <summary>
        /// Only an orthographic projection is worked out, whatever orthographic holds, while Unity
        /// also handles perspective cameras.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = transform.InverseTransformDirection(p - transform.position);
            float h = orthographicSize, w = h * aspect;
            return new Vector3(local.x / (2 * w) + 0.5f, local.y / (2 * h) + 0.5f, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float h = orthographicSize, w = h * aspect;
            Vector3 local = new Vector3((s.x / Screen.width - 0.5f) * 2 * w, (s.y / Screen.height - 0.5f) * 2 * h, s.z);
            return transform.position + transform.rotation * local;
        }
        /// <summary>
        /// Draws nothing, unlike Unity's Camera.Render.
        /// </summary>
        public void Render() { }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public LightShadows shadows;
    }

    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public void Release() { }
        public static RenderTexture active;
    }

    public class Sprite : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
        public float pixelsPerUnit = 100f;
        public Rect rect;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public Texture mainTexture;
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { color = source.color; shader = source.shader; mainTexture = source.mainTexture; name = source.name; props = new Dictionary<string, object>(source.props); }
        public void SetTexture(string n, Texture t) { props[n] = t; if (n == "_MainTex") mainTexture = t; }
        public void SetTextureOffset(string n, Vector2 o) => props[n + "_ST"] = o;
        public void SetVector(string n, Vector4 v) => props[n] = v;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [NonSerialized] bool instanced;
        Material shared;
        public Material[] sharedMaterials = new Material[0];
        public Material sharedMaterial { get => shared; set { shared = value; instanced = false; } }
        /// As in Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!instanced && shared != null) { shared = new Material(shared); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
        /// <summary>
        /// Unity's materials getter gives the renderer its own copies, as material does, but here
        /// the shared array itself is returned.
        /// </summary>
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
        /// <summary>
        /// This is a box at the position sized by lossyScale, not the mesh's world bounds that
        /// Unity returns.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
    public class MeshRenderer : Renderer { }

    public class AudioClip : Object { public float length = 1f; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake;
        public float volume = 1f, pitch = 1f;
        [NonSerialized] float endTime;
        public bool isPlaying => Time.unscaledTime < endTime;
        /// Every clip started through any AudioSource, for a reader to check what played (with the
        /// source's volume when it is below full).
        public static readonly List<string> Played = new List<string>();
        public void Play() { if (clip != null) Start(clip); }
        public void PlayOneShot(AudioClip c) { if (c != null) Start(c); }
        /// <summary>
        /// The volume scale is ignored in this stub, unlike Unity, which scales the one-shot's
        /// loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip c, float v) => PlayOneShot(c);
        public void Pause() => endTime = 0;
        void Start(AudioClip c)
        {
            // A muted source does not start here, so isPlaying stays false. In Unity a muted
            // source still plays silently and reports isPlaying.
            if (mute || AudioListener.volume <= 0) return;
            endTime = loop ? float.MaxValue : Time.unscaledTime + c.length;
            Played.Add(volume < 1 ? c.name + " at volume " + volume : c.name);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }

    /// Plays when its object becomes active (playOnAwake), for main.duration seconds, then stops and
    /// carries out main.stopAction.
    public class ParticleSystem : Behaviour
    {
        [Serializable]
        public class MainSettings
        {
            public float duration = 1f;
            public ParticleSystemStopAction stopAction;
            public bool loop;
        }
        [Serializable]
        public class ShapeSettings
        {
            public MeshRenderer meshRenderer;
        }
        public struct MainModule
        {
            internal MainSettings s;
            public float duration { get => s.duration; set => s.duration = value; }
            public ParticleSystemStopAction stopAction { get => s.stopAction; set => s.stopAction = value; }
            public bool loop { get => s.loop; set => s.loop = value; }
        }
        public struct ShapeModule
        {
            internal ShapeSettings s;
            public MeshRenderer meshRenderer { get => s.meshRenderer; set => s.meshRenderer = value; }
        }

        public MainSettings mainSettings = new MainSettings();
        public ShapeSettings shapeSettings = new ShapeSettings();
        public bool playOnAwake = true;
        [NonSerialized] float startedAt = float.NegativeInfinity;
        [NonSerialized] bool playing;
        [NonSerialized] bool hooked;

        internal override void OnEnabled() { if (playOnAwake) Play(); }

        public MainModule main => new MainModule { s = mainSettings };
        public ShapeModule shape => new ShapeModule { s = shapeSettings };
        public bool isPlaying => playing && (mainSettings.loop || Time.time - startedAt < mainSettings.duration);

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            playing = true;
            startedAt = Time.time;
            if (!hooked) { hooked = true; EngineRuntime.FrameEnded += Tick; }
        }
        public void Clear() => Clear(true);
        /// <summary>
        /// Does nothing, while Unity removes all live particles.
        /// </summary>
        public void Clear(bool withChildren) { }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => isPlaying;

        void Tick()
        {
            if (destroyed) { EngineRuntime.FrameEnded -= Tick; return; }
            if (playing && !isPlaying)
            {
                playing = false;
                EngineRuntime.FrameEnded -= Tick;
                hooked = false;
                // The Callback stop action does nothing here, whereas Unity sends
                // OnParticleSystemStopped for it.
                if (mainSettings.stopAction == ParticleSystemStopAction.Destroy) Destroy(gameObject);
                else if (mainSettings.stopAction == ParticleSystemStopAction.Disable) gameObject.SetActive(false);
            }
        }
    }

    /// A clip of the host's: a length and events (time, method) sent with SendMessage.
    public class AnimationClip : Object
    {
        public float length = 1f;
        public bool loop;
        public readonly List<(float time, string method)> events = new List<(float, string)>();
        public AnimationClip() { }
        public AnimationClip(string name, float length, bool loop = false) { this.name = name; this.length = length; this.loop = loop; }
        public AnimationClip Event(float time, string method)
        {
            events.Add((time, method));
            return this;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime;
        public float length;
        public bool IsName(string n) => state == n;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    /// Plays the host's clips: time runs at speed, events are sent as the clip passes them.
    public class Animator : Behaviour
    {
        internal static readonly List<Animator> All = new List<Animator>();
        public List<AnimationClip> clips = new List<AnimationClip>();
        public List<string> triggers = new List<string>();
        public List<string> triggerTargets = new List<string>();
        public string defaultState;
        public float speed = 1f;
        public bool keepStateOnDisable;
        [NonSerialized] string state;
        [NonSerialized] float stateTime;
        [NonSerialized] bool listed;

        public void AddClip(AnimationClip c) { clips.Add(c); if (defaultState == null) defaultState = c.name; }
        public void AddTrigger(string trigger, string targetState) { triggers.Add(trigger); triggerTargets.Add(targetState); }

        internal override void OnEnabled()
        {
            if (!listed) { listed = true; All.Add(this); }
            if (state == null || !keepStateOnDisable) { state = defaultState; stateTime = 0; }
        }

        AnimationClip Clip(string s) => clips.FirstOrDefault(c => c.name == s);

        public void Play(string stateName) => Play(stateName, 0, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (!listed) { listed = true; All.Add(this); }
            state = stateName;
            AnimationClip c = Clip(stateName);
            stateTime = (c?.length ?? 1f) * (float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime);
            FireEvents(c, -1f, stateTime);
        }
        /// <summary>
        /// The fade duration is ignored and the state switches at once, unlike Unity's blended
        /// transition.
        /// </summary>
        public void CrossFade(string stateName, float duration) => Play(stateName);
        public void SetTrigger(string trigger)
        {
            // Unity sets a trigger parameter that the controller's transitions consume later. Here
            // a listed trigger plays its target state at once, and any other name is played as a
            // state.
            int i = triggers.IndexOf(trigger);
            Play(i >= 0 ? triggerTargets[i] : trigger);
        }
        /// <summary>
        /// Ignored in this stub, so no parameter is stored.
        /// </summary>
        public void SetBool(string n, bool v) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            AnimationClip c = Clip(state);
            float len = c?.length ?? 1f;
            return new AnimatorStateInfo { state = state, normalizedTime = stateTime / len, length = len };
        }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer)
        {
            AnimationClip c = Clip(state);
            return c == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = c } };
        }

        internal void Advance()
        {
            if (destroyed || !isActiveAndEnabled || state == null) return;
            AnimationClip c = Clip(state);
            float before = stateTime;
            stateTime += Time.deltaTime * speed;
            if (c == null) return;
            FireEvents(c, before, stateTime);
            if (c.loop && stateTime >= c.length && c.length > 0)
            {
                stateTime -= c.length;
                FireEvents(c, -1f, stateTime);
            }
        }

        void FireEvents(AnimationClip c, float from, float to)
        {
            if (c == null) return;
            foreach (var e in c.events.ToArray())
                if (e.time > from && e.time <= to && state == c.name)
                    gameObject.SendMessage(e.method, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static class GUI
    {
        /// <summary>
        /// Never reports a click and draws nothing, unlike Unity's immediate-mode GUI.
        /// </summary>
        public static bool Button(Rect r, string text) => false;
        public static void Label(Rect r, string text) { }
    }

}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
