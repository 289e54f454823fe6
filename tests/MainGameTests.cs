/*
 * Plays the main world through the host's commands, with a fresh launch for each test, and checks
 * the title screen, steering, smashing, tile loading, traffic, military threat, rampage and the
 * first tutorial. Most tests call StartRun and then advance game time with "wait". They read
 * results from the text Show returns, from the static GameData and SaveData, or from scene objects
 * found by type. Some tests write GameData fields such as the threat level or rampage value
 * directly, to reach a state without playing up to it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MainGameTests : GameTest
    {
        [Fact]
        public void LaunchShowsTheTitleScreenAndUnmutesAfterThreeSeconds()
        {
            Assert.IsType<StartScreen>(CurrentMenu);
            Assert.Contains("loadingText: Hold left or right to start", Show());
            AudioSource gameSounds = AudioManager.Instance.source;
            Assert.True(gameSounds.mute);
            // Sound is muted right after launch. Waiting 3.1 s, just past three seconds, is
            // expected to lift the mute on that same AudioSource.
            Run("wait 3.1");
            Assert.False(gameSounds.mute);
        }

        [Fact]
        public void HoldingASteeringKeyStartsARun()
        {
            StartRun();
            Assert.IsType<HUD>(CurrentMenu);
            Assert.Contains("scoreTxt: $0", Show());
            Assert.DoesNotContain("loadingText", Show());
            // TotalPlays already counts the run just started, so a fresh launch reads 1.
            Assert.Equal(1, SaveData.TotalPlays);
            Assert.Equal(10, Find<HeartHolder>().hearts.Count(h => h.gameObject.activeSelf));
        }

        [Fact]
        public void TheMonsterWalksForwardAndTurnsWhileAKeyIsHeld()
        {
            StartRun();
            Transform holder = Player.GetControllerTransform();
            Vector3 start = Player.transform.position;
            // After half a second on the right key, the holder's local yaw is expected between 25
            // and 40 degrees.
            Run("press RightArrow", "wait 0.5", "release RightArrow");
            float heading = holder.localEulerAngles.y;
            Assert.InRange(heading, 25f, 40f);
            Run("wait 0.5");
            // Releasing the key stops the turn, so the yaw half a second later matches to 3
            // decimals, while the monster has walked more than 15 units over the whole second.
            Assert.Equal(heading, holder.localEulerAngles.y, 3);
            Assert.True((Player.transform.position - start).magnitude > 15f);
        }

        [Fact]
        public void HoldingAnOnScreenSteeringButtonStartsARunAndTurns()
        {
            // A touch at (150, 150) both starts the run and steers. A heading of 320–335 means a
            // turn the other way from the right arrow: 328 is 32 degrees short of a full circle.
            Run("hold 150 150");
            Assert.IsType<HUD>(CurrentMenu);
            Transform holder = Player.GetControllerTransform();
            Run("wait 0.5", "let-go");
            float heading = holder.localEulerAngles.y;
            Assert.InRange(heading, 320f, 335f);
            Run("wait 0.5");
            Assert.Equal(heading, holder.localEulerAngles.y, 3);
            Run("hold 930 150", "wait 0.5", "let-go");
            // Adding 360 before the modulo keeps the turn positive across the wrap. Heading 328
            // and a new yaw of 3 give (3 − 328 + 360) % 360 = 35, inside 25–40.
            Assert.InRange((holder.localEulerAngles.y - heading + 360f) % 360f, 25f, 40f);
        }

        [Fact]
        public void WalkingIntoABuildingSmashesItForScoreAndThreat()
        {
            StartRun();
            // The nearest building is picked at run start, and the test expects the monster's
            // straight walk to reach it within three seconds.
            BuildingPiece tower = Nearest<BuildingPiece>();
            float startY = tower.transform.position.y;
            Run("wait 3");
            Assert.True(GameData.score >= 100);
            Assert.True(GameData.threatLevel > 1f);
            // Layer 10 and a drop of more than 20 units below the start height are what the test
            // takes as a smashed building.
            Assert.Equal(10, tower.gameObject.layer);
            Assert.True(tower.transform.position.y < startY - 20);
            Assert.True(GameData.rampageValue >= 100);
        }

        [Fact]
        public void APropInThePathIsFlattenedAndScores()
        {
            StartRun();
            PropPiece tree = Nearest<PropPiece>();
            Run("wait 1");
            // The flattened prop keeps a y scale of 0.003, compared to 4 decimals. The score must
            // be exactly 50, so no other piece may be hit in that second.
            Assert.Equal(0.003f, tree.transform.localScale.y, 4);
            Assert.Equal(50, GameData.score);
        }

        [Fact]
        public void NewTilesLoadAroundTheMonsterAsItWalks()
        {
            StartRun();
            Assert.Equal(9, Object.FindObjectsOfType<Tile>().Length);
            Run("wait 8");
            // After 8 s the monster stands on tile row 1. The count stays at nine, row 2 has been
            // loaded with buildings, and no tile below row 0 remains.
            Assert.Equal(1, Find<GameController>().GetUserTileLocation().y);
            Tile[] tiles = Object.FindObjectsOfType<Tile>();
            Assert.Equal(9, tiles.Length);
            Assert.Contains(tiles, t => t.location == new TileLocation(0, 2));
            Assert.DoesNotContain(tiles, t => t.location.y < 0);
            Assert.True(tiles.First(t => t.location == new TileLocation(0, 2)).GetComponentsInChildren<BuildingPiece>().Length > 0);
        }

        [Fact]
        public void CiviliansDriveTheRoads()
        {
            // There is no StartRun here, so the test expects traffic to move on the title screen
            // too.
            VehicleManager cars = Find<CityWorldManager>().vehicleManager;
            Assert.NotEmpty(cars.activeNonHostileVehicles);
            Vehicle car = cars.activeNonHostileVehicles[0];
            Vector3 start = car.transform.position;
            Run("wait 1");
            Assert.True((car.transform.position - start).magnitude > 5f);
            // Mathf.Repeat folds each coordinate into 0–200, and the car must be within 8 units of
            // 100 on x or z. A car at x 1305 folds to 105 and passes.
            float x = Mathf.Repeat(car.transform.position.x, 200f), z = Mathf.Repeat(car.transform.position.z, 200f);
            Assert.True(Mathf.Abs(x - 100f) < 8f || Mathf.Abs(z - 100f) < 8f);
        }

        [Fact]
        public void MilitaryComeWithThreatAndWoundTheMonster()
        {
            StartRun();
            GameData.threatLevel = 3;
            VehicleManager vehicles = Find<CityWorldManager>().vehicleManager;
            // The loop waits at most 40 s, one second at a time, and stops as soon as health drops
            // below 10.
            for (int i = 0; i < 40 && GameData.playerHealth == 10; i++) Run("wait 1");
            Assert.NotEmpty(vehicles.activeHostileVehicles);
            Assert.True(GameData.playerHealth < 10);
            Assert.NotEqual(Vector3.zero, GameData.lastCollisionPosition);
        }

        [Fact]
        public void HelicoptersComeAboveThreatFiveAndFlyAtTheMonster()
        {
            StartRun();
            GameData.threatLevel = 7;
            // At threat 7, a tenth of a second already yields exactly two helicopters. The first
            // must close more than 20 units on the monster within two seconds.
            Run("wait 0.1");
            List<Helicopter> helicopters = Find<CityWorldManager>().vehicleManager.activeHelicopters;
            Assert.Equal(2, helicopters.Count);
            float distance = (helicopters[0].transform.position - Player.transform.position).magnitude;
            Run("wait 2");
            Assert.True((helicopters[0].transform.position - Player.transform.position).magnitude < distance - 20);
        }

        [Fact]
        public void AVehicleTheMonsterReachesExplodesForScoreAndAchievement()
        {
            StartRun();
            GameData.threatLevel = 5;
            VehicleManager vehicles = Find<CityWorldManager>().vehicleManager;
            // Polls every half second, for up to 20 s, until a hostile vehicle appears.
            for (int i = 0; i < 40 && vehicles.activeHostileVehicles.Count == 0; i++) Run("wait 0.5");
            MilitaryVehicle tank = vehicles.activeHostileVehicles[0];
            int score = GameData.score;
            // Placing the vehicle 3 units ahead on z makes the monster reach it at once. The score
            // must rise by exactly 30, the rigidbody must leave kinematic mode, and its
            // achievement must count 1.
            tank.transform.position = Player.transform.position + new Vector3(0, 0, 3);
            Run("wait 0.1");
            Assert.Equal(score + 30, GameData.score);
            Assert.False(tank.GetComponent<Rigidbody>().isKinematic);
            Assert.Equal(1, AVAchievementManager.Instance.AchievementList.First(a => a.Type == tank.achievementType).Progress);
        }

        [Fact]
        public void ACarCaughtInTwoBlastsExplodesOnceAndStops()
        {
            VehicleManager cars = Find<CityWorldManager>().vehicleManager;
            Vehicle car = cars.activeNonHostileVehicles[0];
            // Two blasts in the same frame must count once: achievement progress stays 1 and
            // hasExploded is set.
            car.BlowUp(car.transform.position);
            car.BlowUp(car.transform.position);
            Run("wait 0.1");
            Assert.Equal(1, AVAchievementManager.Instance.AchievementList.First(a => a.Type == car.achievementType).Progress);
            Assert.True(Field<bool>(car, "hasExploded"));
        }

        [Fact]
        public void ABuildingSinkingWhenTheRunEndsStandsInTheNextRun()
        {
            StartRun();
            BuildingPiece tower = Nearest<BuildingPiece>();
            float startY = tower.transform.position.y;
            // 2.5 s lets the building start to sink before the run is left through pause and home.
            // Two seconds later it must be active again and back at its starting height.
            Run("wait 2.5", "click HUD.PauseBtn_OnClick", "click PauseScreen.GoHome", "wait 2");
            Assert.True(tower.gameObject.activeInHierarchy);
            Assert.Equal(startY, tower.transform.position.y);
        }

        [Fact]
        public void AFullGaugeShowsTheRampageButtonAndPressingItRampages()
        {
            StartRun();
            // The gauge is filled by writing the limit directly, and a tenth of a second later the
            // rampage button must be showing.
            GameData.rampageValue = GameData.rampageLimit;
            Run("wait 0.1");
            Assert.True(Find<HUD>().rampageBtn.gameObject.activeSelf);
            Run("click HUD.RampageBtn_OnClick", "wait 0.1");
            Assert.True(GameData.inRampage);
            // Rampage speeds the animator to 1.5 and empties the gauge, and it must be over 5.1 s
            // later.
            Assert.Equal(1.5f, Player.playerAnimator.speed);
            Assert.Equal(0, GameData.rampageValue);
            Run("wait 5.1");
            Assert.False(GameData.inRampage);
        }

        [Fact]
        public void RampageJuiceFillsTheGaugeAtOnce()
        {
            // Set before StartRun so the run begins with one juice. Pressing fill after 1.1 s must
            // spend it and start a rampage without any smashing.
            SaveData.RampageJuices = 1;
            StartRun();
            Run("wait 1.1", "click HUD.FillRampageClick", "wait 0.1");
            Assert.True(GameData.inRampage);
            Assert.Equal(0, SaveData.RampageJuices);
        }

        [Fact]
        public void TheFirstBuildingTutorialShowsOncePausesAndCloses()
        {
            StartRun();
            HUD hud = Find<HUD>();
            // Waits up to 30 s of play for the building tutorial. While it shows, the player
            // animator is disabled.
            for (int i = 0; i < 60 && !hud.inTutorial; i++) Run("wait 0.5");
            Assert.True(hud.damageBuildingsTutorial.activeSelf);
            Assert.False(Player.playerAnimator.enabled);
            // A click right after the tutorial appears leaves it open. The same click a second
            // later closes it, re-enables the animator and saves DestroyBuildingTutorial.
            Run("click HUD.EndTutorial");
            Assert.True(hud.inTutorial);
            Run("wait 1", "click HUD.EndTutorial");
            Assert.False(hud.inTutorial);
            Assert.True(Player.playerAnimator.enabled);
            Assert.True(SaveData.DestroyBuildingTutorial);
        }

        /// <summary>
        /// Orders every T by distance from the monster. First throws when none exist, which fails
        /// the test.
        /// </summary>
        protected static T Nearest<T>() where T : Component =>
            Object.FindObjectsOfType<T>().OrderBy(b => (b.transform.position - Player.transform.position).magnitude).First();
    }
}
