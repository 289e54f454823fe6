using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// Each test launches the game afresh, with its PlayerPrefs in a new temporary folder, and
    /// plays it through the host's own scene code and commands.
    public abstract class GameTest : IDisposable
    {
        protected GameHost game;
        readonly string dataPath;
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("GAME_OFFLINE", "1");
            Environment.SetEnvironmentVariable("GAME_RANDOM_SEED", "7");
            Debug.Quiet = true;
            EngineRuntime.RethrowExceptions = true;
            dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_WEB_FOLDER", Path.Combine(dataPath, "web"));
            Console.SetOut(output);
            game = GameHost.Launch(dataPath);
        }

        /// The app is closed and opened again on the same phone: the saved data stays.
        protected void Relaunch(Action build = null) => game = GameHost.Launch(dataPath, build);

        /// The web answers this address with text (in the folder GAME_WEB_FOLDER points at).
        protected void Answer(string address, string text)
        {
            var uri = new Uri(address);
            string file = Path.Combine(dataPath, "web", uri.Host + uri.AbsolutePath.TrimEnd('/'));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }

        /// What the game and its services have printed so far.
        protected string Printed => output.ToString();

        public void Dispose()
        {
            Console.SetOut(console);
            EngineRuntime.ResetAll();
            if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
        }

        protected void Run(params string[] commands)
        {
            foreach (string c in commands) game.Run(c);
        }

        protected string Show() => game.Run("show");

        protected Menu CurrentMenu => (Menu)typeof(MenuManager).GetField("m_CurrentMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MenuManager.Instance);

        protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        protected static PlayerController Player => Find<PlayerController>();

        /// A character owned the way the game gives one: the store marks its purchase paid (a test's
        /// own call), the buy button buys it and the bought-character screen hatches it; the
        /// monster is then the current one, back on the title screen.
        protected void Buy(string id)
        {
            ((StoreService)PluginInterface.BillingInstance).SetPaid(IAPs.InAppPurchases.First(p => p.name == id));
            Run("click StartScreen.CharacterBtn_OnClick", "click KensCharacterSelectScreen.SelectCharacter " + id, "click KensCharacterSelectScreen.BuyBtn_OnClick",
                "click BoughtCharacterUnlockScreen.TouchArea_OnClick", "wait 0.6", "click BoughtCharacterUnlockScreen.PlayBtn_OnClick");
        }

        /// Holding a steering key on the title screen starts a run.
        protected void StartRun() => Run("press LeftArrow", "release LeftArrow");

        /// A returning player: the events page, which opens by itself until seen, has been seen.
        protected static void SeenEventsPage() => SaveData.HasSeenEventsPage = true;

        protected static T Field<T>(object target, string name) => SceneKit.Get<T>(target, name);
    }
}
