/*
 * Drives the monster into each kind of portal and plays the mini-game scene it loads with taps,
 * holds and clicks, until the game ends and the world resumes. EnterPortal and
 * AssertBackInTheWorld bracket most tests. The first marks the events page seen, starts a run,
 * moves the single portal of that type just ahead, and checks that the game pauses and the scene
 * loads while the world root is hidden; the second checks the reverse. Scores are read from the
 * Show text, from SaveData, or from private fields through Field.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PortalTests : GameTest
    {
        /// A mini-game scene is loaded while its root object stands.
        static bool InMiniGame => EngineRuntime.AllObjects.Any(g => new[] { "BankSmash", "WhackAWorm", "FlappyDemon", "Eyeverwing" }.Contains(g.name));

        /// Walks the monster into the portal of that kind, placed just ahead of it, and waits for
        /// the transition to load its scene.
        void EnterPortal<T>(string scene) where T : Portal
        {
            // The events page opens by itself until it has been seen, so it is marked seen before
            // the run starts. Single fails unless exactly one portal of type T exists.
            SeenEventsPage();
            StartRun();
            T portal = Object.FindObjectsOfType<T>().Single();
            // The portal's parent is moved 10 units ahead on z.
            portal.transform.parent.position = Player.transform.position + new Vector3(0, 0, 10);
            Run("wait 0.5");
            // Half a second later, entering the portal has paused the game. After 1.5 s more the
            // scene's root must exist and the world root must be hidden.
            Assert.True(GameData.IsPaused);
            Run("wait 1.5");
            Assert.Contains(EngineRuntime.AllObjects, g => g.name == scene);
            Assert.False(MenuManager.Instance.gameRoot.activeSelf);
        }

        void AssertBackInTheWorld()
        {
            Assert.False(InMiniGame);
            Assert.True(MenuManager.Instance.gameRoot.activeSelf);
            // The world root returns at once, but the pause lifts and the HUD comes back only
            // after another 1.1 s.
            Run("wait 1.1");
            Assert.False(GameData.IsPaused);
            Assert.IsType<HUD>(CurrentMenu);
        }

        static Vector2 Read(string screen, string pattern)
        {
            // Matches the label followed by "(x, y)", so "monster heading: (0.5, -0.25)" gives
            // (0.5, −0.25). InvariantCulture reads '.' as the decimal point on any machine. No
            // match yields Vector2.zero, which the steering loop treats as no arrow.
            Match m = Regex.Match(screen, pattern + @" \(([-\d.]+), ([-\d.]+)\)");
            return m.Success ? new Vector2(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture)) : Vector2.zero;
        }

        [Fact]
        public void APlayerSteersByThePortalArrowIntoAPortal()
        {
            SeenEventsPage();
            StartRun();
            // Takes at most 600 steps, each one acting on a fresh Show screen.
            for (int i = 0; i < 600 && !InMiniGame; i++)
            {
                string screen = Show();
                Vector2 arrow = Read(screen, @"PortalArrow\w+ at"), heading = Read(screen, "monster heading:");
                // The cross product of heading and arrow picks the turn. Heading (0, 1) with arrow
                // (−1, 0) gives 0·0 − 1·(−1) = 1, above the 0.1·|arrow| band, so left is pressed.
                // An arrow behind (negative dot product) also turns left, a cross below
                // −0.1·|arrow| turns right, and inside the band the monster just walks.
                float cross = heading.x * arrow.y - heading.y * arrow.x;
                if (screen.Contains("Tutorial"))
                    Run("tap");
                else if (arrow != Vector2.zero && (cross > 0.1f * arrow.magnitude || heading.x * arrow.x + heading.y * arrow.y < 0))
                    Run("press LeftArrow", "wait 0.1", "release LeftArrow");
                else if (arrow != Vector2.zero && cross < -0.1f * arrow.magnitude)
                    Run("press RightArrow", "wait 0.1", "release RightArrow");
                else
                    Run("wait 0.2");
            }
            Assert.True(InMiniGame);
        }

        [Fact]
        public void PortalsSpawnWhenARunStarts()
        {
            StartRun();
            Portal[] portals = Object.FindObjectsOfType<Portal>();
            // A fresh run holds four portals, each with its collider enabled and its plane
            // animator in the Open state.
            Assert.Equal(4, portals.Length);
            Assert.All(portals, p => Assert.True(Field<Collider>(p, "portalCollider").enabled));
            Assert.All(portals, p => Assert.True(Field<Animator>(p, "portalPlaneAnim").GetCurrentAnimatorStateInfo(0).IsName("Open")));
        }

        [Fact]
        public void BankSmashPaysCoinsOnTapsUntilThePoliceArrive()
        {
            EnterPortal<PortalBankSmash>("BankSmash");
            // After a 4.1 s wait, twenty taps are expected to pay 3 coins and show a score of 20.
            Run("wait 4.1");
            AudioSource.Played.Clear();
            for (int i = 0; i < 20; i++) Run("tap");
            Assert.Equal(3, SaveData.Coins);
            // The sirens rising from silence leave the taps' explosions at full volume.
            Assert.Contains("smallExplosion", AudioSource.Played);
            Assert.Contains("scoreText: 分数: 20", Show());
            // Smoke clones appear during tapping and must be gone one second later.
            Assert.Contains(EngineRuntime.AllObjects, g => g.name.StartsWith("smoke") && g.name.EndsWith("(Clone)"));
            Run("wait 1");
            Assert.DoesNotContain(EngineRuntime.AllObjects, g => g.name.StartsWith("smoke") && g.name.EndsWith("(Clone)"));
            // Game-over text appears after another 15 s, and the world returns 6 s after that.
            Run("wait 15");
            Assert.Contains("gameOverText: 游戏结束", Show());
            Run("wait 6");
            AssertBackInTheWorld();
        }

        [Fact]
        public void WhackAWormScoresWhacksAndEndsOnAMiss()
        {
            EnterPortal<PortalWhackAWorm>("WhackAWorm");
            Run("wait 4.1");
            Whack whack = Find<Whack>();
            // Takes the digit after "worm" in the images line, which names the worm on show. An
            // empty match means no worm is up, and the next assert fails.
            string shown = Regex.Match(Show(), @"images: .*\bworm(\d)").Groups[1].Value;
            Assert.NotEqual("", shown);
            Run("click Whack.Tap " + shown);
            Assert.Contains("scoreText: 分数: 1", Show());
            // Tapping the same hole again counts as a miss and stops play. The gameOver object
            // must show 1.3 s later, and the world must return 3.1 s after that.
            Run("click Whack.Tap " + shown);
            Assert.False(whack.playing);
            Run("wait 1.3");
            Assert.Contains(EngineRuntime.AllObjects, g => g.name == "gameOver" && g.activeInHierarchy);
            Run("wait 3.1");
            AssertBackInTheWorld();
        }

        [Fact]
        public void FlappyDemonFlapsOnTapsAndFallsToItsDeath()
        {
            EnterPortal<PortalFlappyDemon>("FlappyDemon");
            DemonFlap flap = Find<DemonFlap>();
            // Polls for up to 6 s until the private started flag is set, so the tap lands during
            // play.
            for (int i = 0; i < 60 && !Field<bool>(flap, "started"); i++) Run("wait 0.1");
            Transform demon = EngineRuntime.AllObjects.First(g => g.name == "Demon").transform;
            float y = demon.position.y;
            // A tap lifts the demon within 0.2 s. With no more taps it falls, and 8 s is enough
            // for it to die and for the world to return.
            Run("tap", "wait 0.2");
            Assert.True(demon.position.y > y);
            Assert.NotEmpty(Object.FindObjectsOfType<FlappyObstacle>());
            Run("wait 8");
            AssertBackInTheWorld();
        }

        [Fact]
        public void AFlappyDemonGateScoresAndAPipeKills()
        {
            EnterPortal<PortalFlappyDemon>("FlappyDemon");
            Run("wait 3.1");
            Transform demon = EngineRuntime.AllObjects.First(g => g.name == "Demon").transform;
            FlappyObstacle row = Object.FindObjectsOfType<FlappyObstacle>().First();
            Transform gate = row.transform.Find("ScoreGate");
            // Moving the ScoreGate onto the demon scores one point. Moving Upper to 8 units below
            // the demon must then kill it, or at least stop taps.
            gate.position = demon.position;
            Run("wait 0.1");
            Assert.Contains("分数: 1", Show());
            row.transform.Find("Upper").position = demon.position - new Vector3(0, 8, 0);
            Run("wait 0.1");
            Assert.True(Field<bool>(Find<DemonFlap>(), "dead") || !Field<bool>(Find<DemonFlap>(), "canTap"));
        }

        [Fact]
        public void TheWorldDoesNotAttackDuringAMiniGame()
        {
            EnterPortal<PortalBankSmash>("BankSmash");
            float health = GameData.playerHealth;
            // Threat 5 brings hostile vehicles in the main world, yet 12 s inside the mini-game
            // must leave health unchanged.
            GameData.threatLevel = 5;
            Run("wait 12");
            Assert.Equal(health, GameData.playerHealth);
        }

        [Fact]
        public void EyeverwingShootsWavesPicksUpAmmoAndEndsOnAHit()
        {
            EnterPortal<PortalEyeverwing>("Eyeverwing");
            Run("wait 4");
            Assert.True(Find<EyeverwingScore>().GetScore() > 0);
            // A volley fired again from its pool still counts each of its bullets once.
            Assert.All(EngineRuntime.AllObjects.SelectMany(g => g.GetComponents<Bullet>()), b => Assert.True(b.Disabled == null || b.Disabled.GetInvocationList().Length == 1));
            EyeverwingShoot shoot = Find<EyeverwingShoot>();
            float y = shoot.transform.position.y;
            // Holding at (540, 1900) must lift the ship by more than a unit in half a second.
            // Holding at (540, 0) must bring it below where it started.
            Run("hold 540 1900", "wait 0.5");
            Assert.True(shoot.transform.position.y > y + 1);
            Run("let-go", "hold 540 0", "wait 0.5", "let-go");
            Assert.True(shoot.transform.position.y < y);
            PickupDropper dropper = EngineRuntime.AllObjects.SelectMany(g => g.GetComponents<PickupDropper>()).First();
            // An ammo pickup is built from the dropper's first droppable prefab and placed on the
            // ship, and touching it raises currentLevel to 1.
            AmmoPickup ammo = Object.Instantiate(Field<PickupDropper.PickupDrop[]>(dropper, "droppablePickups")[0].pickupObj).GetComponent<AmmoPickup>();
            ammo.transform.position = shoot.transform.position;
            Run("wait 0.1");
            Assert.Equal(1, Field<int>(shoot, "currentLevel"));

            EnemyPoolable enemy = Object.FindObjectsOfType<EnemyPoolable>().First();
            // An enemy placed on the ship must disable the shooter within a tenth of a second. The
            // world returns 2.5 s later.
            enemy.transform.position = shoot.transform.position;
            Run("wait 0.1");
            Assert.False(shoot.enabled);
            Run("wait 2.5");
            AssertBackInTheWorld();
        }
    }
}
