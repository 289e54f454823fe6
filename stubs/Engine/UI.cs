// Stand-in for the Unity engine: UnityEvent, the UI text and image holders, TextMeshPro text, the
// Unity Ads namespace, the event system's EventTrigger and WWW (a real HTTP GET).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        /// Each listener with the handler it calls: its target, method name and fixed argument.
        readonly List<(UnityAction call, Object target, string method, object argument)> listeners = new List<(UnityAction, Object, string, object)>();
        public void AddListener(UnityAction a) => listeners.Add((a, a.Target as Object, a.Method.Name, null));
        public void Invoke() { foreach (var l in listeners.ToArray()) l.call(); }

        /// The call a scene file sets in the inspector: a method of a target, with the fixed
        /// argument the button passes.
        public void AddPersistentListener(Object target, string method, object argument = null)
        {
            var m = target.GetType().GetMethod(method, argument == null ? Type.EmptyTypes : new[] { argument.GetType() });
            listeners.Add((() => m.Invoke(target, argument == null ? null : new[] { argument }), target, method, argument));
        }

        public IEnumerable<(Object target, string method, object argument)> Handlers() => listeners.Select(l => (l.target, l.method, l.argument));
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public class UIBehaviour : MonoBehaviour { }

    public enum EventTriggerType { PointerDown = 2, PointerUp = 3 }
    /// The pointer calls a scene sets on a UI object: a finger pressed on it, and lifted.
    public class EventTrigger : UIBehaviour
    {
        public class Entry { public EventTriggerType eventID; public UnityEvent callback = new UnityEvent(); }
        public List<Entry> triggers = new List<Entry>();
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
    }
    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }
    public class RawImage : MaskableGraphic { public Texture texture; }
    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour { public bool interactable = true; }
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
    public class Toggle : Selectable { }
    public class InputField : Selectable
    {
        [NonSerialized] string value = "";
        /// The Text that shows what is typed, as Unity keeps it in step with the field.
        public Text textComponent;
        /// The most characters the field holds; 0 or less for no limit.
        public int characterLimit;
        public string text
        {
            get => value;
            set
            {
                this.value = value ?? "";
                if (characterLimit > 0 && this.value.Length > characterLimit) this.value = this.value.Substring(0, characterLimit);
                if (textComponent != null) textComponent.text = this.value;
            }
        }
    }
}

namespace TMPro
{
    using UnityEngine.UI;
    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
    }
    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.Advertisements
{
    /// The ad network is the plugin layer's (PluginInterface.UnityAdsInstance); the game names only
    /// this namespace.
    public enum ShowResult { Failed, Skipped, Finished }
}

namespace UnityEngine
{
    /// A real HTTP GET; with no network (the setting GAME_OFFLINE=1) it reports its error at once,
    /// as on a phone whose connection reaches nothing. The setting GAME_WEB_FOLDER answers from a
    /// local folder instead: the address's host and path as a file under it.
    public class WWW
    {
        /// Every address asked for, in order.
        public static readonly List<string> Requested = new List<string>();
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        public string url { get; }
        public string text { get; private set; } = "";
        public string error { get; private set; }
        readonly int askedAt = Time.frameCount;
        /// An answer arrives a frame after the question at the soonest, as over a network.
        public bool isDone => task.IsCompleted && Time.frameCount > askedAt;

        public WWW(string url)
        {
            this.url = url;
            Requested.Add(url);
            task = Fetch();
        }

        async Task Fetch()
        {
            try
            {
                string folder = Environment.GetEnvironmentVariable("GAME_WEB_FOLDER");
                if (folder != null)
                {
                    // The address's host and path name a file under the folder; none: not found.
                    var address = new Uri(url);
                    string file = Path.Combine(folder, address.Host + address.AbsolutePath.TrimEnd('/'));
                    if (File.Exists(file)) text = File.ReadAllText(file);
                    else error = "404 Not Found";
                    return;
                }
                if (Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1") throw new HttpRequestException("Cannot resolve destination host");
                HttpResponseMessage r = await client.GetAsync(url).ConfigureAwait(false);
                text = await r.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!r.IsSuccessStatusCode) error = ((int)r.StatusCode) + " " + r.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        /// Waits for the answer (a frame loop that never waits on the wall clock calls this).
        public void Wait() { try { task.Wait(); } catch (AggregateException) { } }
    }
}
