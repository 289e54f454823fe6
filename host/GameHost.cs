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
                case "hold": Input.SetMouse(true, new Vector3(Number(parts[1]), Number(parts[2]))); Frames(1); return "";
                case "let-go": Input.SetMouse(false, Input.mousePosition); Frames(1); return "";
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
        /// heading, and the active images by name (a numbered run counted: heart x10), arrows with
        /// where they point.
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
                if (g.GetComponent<Image>() is Image image && image.enabled)
                    images.Add(g.name.StartsWith("PortalArrow") ? g.name + " at " + ((RectTransform)g.transform).anchoredPosition : g.name);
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
                sb.Append("images: ").Append(string.Join(", ", images.GroupBy(n => n.TrimEnd("0123456789".ToCharArray())).Select(n => n.Count() > 1 ? n.Key + " x" + n.Count() : n.First()))).Append('\n');
            return sb.ToString();
        }
    }
}
