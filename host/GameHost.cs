// The start's engine side: a fresh game session (as launching the app), the frame loop and the
// typed commands a player gives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public class GameHost
    {
        static Dictionary<FieldInfo, object> initialStatics;

        public MenuManager Menu => MenuManager.Instance;

        /// Launches the game: a fresh engine, the game's static state as at launch, GameScene
        /// loaded and its first frame run. dataPath is where PlayerPrefs are kept; build, when
        /// given, sets the build's flags (GameData.CompileForAmazon, IsWebDistro) before the start.
        public static GameHost Launch(string dataPath = null, Action build = null)
        {
            if (dataPath != null) Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
            EngineRuntime.ResetAll();
            ResetGameStatics();
            build?.Invoke();
            SceneManager.RegisterBuilder(GameScene.Name, GameScene.Build);
            MiniGames.Register();
            SceneManager.LoadNow(GameScene.Name);
            var host = new GameHost();
            host.Frames(1);
            return host;
        }

        /// Static fields start each session as they were at launch (the app's process is new).
        static void ResetGameStatics()
        {
            var statics = typeof(GameData).Assembly.GetTypes()
                .Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => !f.IsLiteral && !f.IsInitOnly);
            if (initialStatics == null)
                initialStatics = statics.ToDictionary(f => f, f => f.GetValue(null));
            foreach (var pair in initialStatics) pair.Key.SetValue(null, pair.Value);
            foreach (PluginInterface.AVIAP iap in IAPs.InAppPurchases) iap.onPurchase = null;
            PluginInterface.products = new List<PluginInterface.AVIAP>();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count && !Application.QuitRequested; i++) EngineRuntime.Frame();
        }

        public void Wait(float seconds) => Frames(Mathf.Max(1, Mathf.RoundToInt(seconds / Time.FrameStep)));

        /// Runs one typed command; returns what it prints.
        public string Run(string line)
        {
            try
            {
                return Command(line);
            }
            catch (Exception e) when (!EngineRuntime.RethrowExceptions)
            {
                // As Unity's console: the error is logged and the game goes on.
                Exception cause = e is TargetInvocationException t ? t.InnerException : e;
                Debug.LogError(cause.ToString());
                return "error: " + cause.GetType().Name + ": " + cause.Message + "\n";
            }
        }

        string Command(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) return "";
            switch (parts[0])
            {
                case "press": Input.Press(Key(parts[1])); Frames(1); return "";
                case "release": Input.Release(Key(parts[1])); Frames(1); return "";
                case "tap": Tap(); return "";
                case "hold": Hold(new Vector3(Number(parts[1]), Number(parts[2]))); return "";
                case "let-go": LetGo(); return "";
                case "wait": Wait(Number(parts[1])); return "";
                case "show": return Show();
                case "click": return Click(parts[1], parts.Length > 2 ? parts[2] : null);
                case "pause-app": EngineRuntime.SendToAll("OnApplicationPause", true); Frames(1); return "";
                case "resume-app": EngineRuntime.SendToAll("OnApplicationPause", false); Frames(1); return "";
                case "quit": Application.Quit(); return "";
                default: return "unknown command: " + parts[0] + "\n";
            }
        }

        /// One touch began in the middle of the screen; it lands on any full-screen tap area.
        public void Tap()
        {
            Input.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
            foreach (GameObject g in EngineRuntime.AllObjects)
                if (g.activeInHierarchy && g.name == "TapArea") g.GetComponent<Button>()?.onClick.Invoke();
            Frames(1);
        }

        /// The shown on-screen buttons the finger pressed; null while no finger is on the screen.
        List<EventTrigger> pressed;

        /// A finger held on the screen (pixels from the bottom left): the pointer the game reads; a
        /// finger newly put down presses the shown on-screen buttons under it.
        public void Hold(Vector3 at)
        {
            Input.SetMouse(true, at);
            if (pressed == null)
            {
                pressed = EngineRuntime.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<EventTrigger>())
                    .Where(t => t.enabled && Under((RectTransform)t.transform, at)).ToList();
                Send(pressed, EventTriggerType.PointerDown);
            }
            Frames(1);
        }

        /// The finger lifted: the buttons it pressed get their pointer-up.
        public void LetGo()
        {
            Input.SetMouse(false, Input.mousePosition);
            Send(pressed ?? new List<EventTrigger>(), EventTriggerType.PointerUp);
            pressed = null;
            Frames(1);
        }

        static void Send(List<EventTrigger> triggers, EventTriggerType id)
        {
            foreach (EventTrigger.Entry e in triggers.SelectMany(t => t.triggers).Where(e => e.eventID == id).ToList()) e.callback.Invoke();
        }

        /// Whether a screen point lies on a rect anchored to a point of the screen.
        static bool Under(RectTransform r, Vector3 p)
        {
            Rect area = r.rect;
            float x = r.anchorMin.x * Screen.width + r.anchoredPosition.x + area.x, y = r.anchorMin.y * Screen.height + r.anchoredPosition.y + area.y;
            return p.x >= x && p.x <= x + area.width && p.y >= y && p.y <= y + area.height;
        }

        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

        /// A finger on a shown button: runs the onClick of an active, interactable Button wired to
        /// that handler (Type.Method) with that fixed argument.
        public string Click(string target, string arg)
        {
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), method = target.Substring(dot + 1);
            foreach (GameObject g in EngineRuntime.AllObjects.Where(g => g.activeInHierarchy))
                foreach (Button b in g.GetComponents<Button>())
                    if (b.enabled && b.interactable && b.onClick.Handlers().Any(h => h.target != null && h.target.GetType().Name == typeName
                        && h.method == method && Convert.ToString(h.argument, CultureInfo.InvariantCulture) == (arg ?? "")))
                    {
                        b.onClick.Invoke();
                        Frames(1);
                        return "";
                    }
            return "no button shown for " + target + (arg == null ? "" : " " + arg) + "\n";
        }

        /// The screen: the active menu, then every active text with its object's name, the monster's
        /// heading, and the images seen, by name (a run of numbered ones as a range: heart0-9), a
        /// partly filled one with its fill, arrows with where they point.
        public string Show()
        {
            var sb = new StringBuilder();
            object current = Menu == null ? null : typeof(MenuManager).GetField("m_CurrentMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Menu);
            sb.Append("== menu: ").Append(current == null ? "none" : current.GetType().Name).Append(" ==\n");
            var images = new List<string>();
            foreach (GameObject g in EngineRuntime.AllObjects)
            {
                if (!g.activeInHierarchy) continue;
                string text = g.GetComponent<Text>()?.text ?? g.GetComponent<TMP_Text>()?.text;
                if (!string.IsNullOrEmpty(text)) sb.Append(g.name).Append(": ").Append(text.Replace("\n", " / ")).Append('\n');
                // An empty fill or a fully transparent image is not seen.
                if (g.GetComponent<Image>() is Image image && image.enabled && image.fillAmount > 0 && image.color.a > 0)
                    images.Add(g.name.StartsWith("PortalArrow") ? g.name + " at " + ((RectTransform)g.transform).anchoredPosition
                        : image.fillAmount < 1 ? string.Format(CultureInfo.InvariantCulture, "{0} {1:0%} full", g.name, image.fillAmount) : g.name);
            }
            // The monster as the screen shows it: which way it walks, in screen directions.
            PlayerController monster = UnityEngine.Object.FindObjectOfType<PlayerController>();
            if (current is HUD && monster != null && Camera.main != null)
            {
                Transform body = monster.GetControllerTransform();
                Vector3 heading = Camera.main.WorldToViewportPoint(body.position + body.forward) - Camera.main.WorldToViewportPoint(body.position);
                Vector3 onScreen = new Vector3(heading.x * Screen.width, heading.y * Screen.height, 0).normalized;
                sb.Append(string.Format(CultureInfo.InvariantCulture, "monster heading: ({0:F2}, {1:F2})\n", onScreen.x, onScreen.y));
            }
            if (images.Count > 0)
                sb.Append("images: ").Append(string.Join(", ", Runs(images))).Append('\n');
            return sb.ToString();
        }

        /// Names in order, each run of one name with consecutive numbers told as a range.
        static IEnumerable<string> Runs(List<string> names)
        {
            for (int i = 0; i < names.Count;)
            {
                string stem = names[i].TrimEnd("0123456789".ToCharArray());
                if (stem == names[i])
                {
                    yield return names[i++];
                    continue;
                }
                int first = int.Parse(names[i].Substring(stem.Length)), last = first;
                while (++i < names.Count && names[i] == stem + (last + 1)) last++;
                yield return last > first ? stem + first + "-" + last : names[i - 1];
            }
        }
    }
}
