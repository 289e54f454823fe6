using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ExtrasTests : GameTest
    {
        /// <summary>
        /// Buys the character by id after marking the events page seen; a later Rampage call then
        /// plays as that character.
        /// </summary>
        void PlayAs(string id)
        {
            SeenEventsPage();
            Buy(id);
        }

        /// <summary>
        /// Starts a run already in rampage: the rampage tutorial is marked done and its values
        /// reloaded, the meter is filled to its limit, and the HUD button is clicked; the assert
        /// stops the test here if rampage did not begin.
        /// </summary>
        void Rampage()
        {
            SaveData.RampageTutorial = true;
            SaveData.LoadTutorialValues();
            StartRun();
            GameData.rampageValue = GameData.rampageLimit;
            Run("wait 0.1", "click HUD.RampageBtn_OnClick", "wait 0.1");
            Assert.True(GameData.inRampage);
        }

        [Fact]
        public void GameOverShowsThePromoSlotWithNoHouseAdsFromTheUnreachableServer()
        {
            SeenEventsPage();
            StartRun();
            // Zero health ends the run; four seconds gives the game-over screen time to open with
            // its promo slot.
            GameData.playerHealth = 0;
            Run("wait 4");
            AVPromoAdRenderer promo = Find<GameOver>().promoAd;
            Assert.True(promo.gameObject.activeSelf);
            // HouseAdService.GetAdFromSlot returns null for every slot, so the promo has no
            // advert, yet it still opens and can be clicked and closed.
            Assert.Null(Field<AVHouseAd>(promo, "advert"));
            Run("click AVPromoAdRenderer.Click", "click AVPromoAdRenderer.Close");
            Assert.False(promo.gameObject.activeSelf);
            Assert.True(GameData.LoadedInters);
        }

        [Fact]
        public void AmazonBuildsShowAdColonyInterstitialsAndRewardedVideos()
        {
            // Only output printed after this point is searched, so lines from before the relaunch
            // cannot satisfy the asserts.
            int before = Printed.Length;
            Relaunch(() => GameData.CompileForAmazon = true);
            // By 1.1 seconds the AdColony interstitial has been shown; the stub loads each request
            // at once and prints its zone when it shows.
            Run("wait 1.1");
            string printed = Printed.Substring(before);
            Assert.Contains("[adcolony] showing ad of zone YOUR_ADCOLONY_INTERSTITIAL_ZONE_ID", printed);
            // StoreService.Create prints this line, so its absence shows store billing was not
            // connected on the Amazon build.
            Assert.DoesNotContain("[billing] store connected", printed);
            SeenEventsPage();
            Answer("http://google.com", "ok");
            StartRun();
            GameData.playerHealth = 0;
            // The AdColony stub grants the reward at once for a zone requested with options, so
            // the video click pays out before the coin check.
            Run("wait 4", "click GameOver.VideoClick");
            Assert.Equal(20, SaveData.Coins);
        }

        [Fact]
        public void TheTextInputBoxAnswersWithTheTypedText()
        {
            AVTextInputBoxResponse answer = AVTextInputBoxResponse.CANCEL;
            string typed = null;
            // The callback stores the response and typed text so the asserts can read them once a
            // button is pressed.
            AVTextInputBox.Show("name", "Rex", AVTextInputBoxType.OK, (r, t) => { answer = r; typed = t; });
            Run("wait 0.1");
            AVTextInputBox box = Find<AVTextInputBox>();
            Assert.True(AVTextInputBox.IsShowingDialog());
            // The title is shown upper-cased: "name" becomes NAME.
            Assert.Equal("NAME", box.MainTextLabel.text);
            box.InputTextField.text = "Stomper";
            // Invoking onClick directly runs the OK handler at once, so the asserts that follow
            // need no wait.
            box.ButtonOk.onClick.Invoke();
            Assert.Equal(AVTextInputBoxResponse.OK, answer);
            Assert.Equal("Stomper", typed);
            Assert.False(AVTextInputBox.IsShowingDialog());
            // After closing, the box's label no longer appears in the shown scene.
            Assert.DoesNotContain("MainTextLabel", Show());

            // A yes/no box can be answered yes as well as cancelled.
            answer = AVTextInputBoxResponse.CANCEL;
            AVTextInputBox.Show("sure?", "", AVTextInputBoxType.YES_NO, (r, t) => answer = r);
            // In a YES_NO box the OK button is the yes answer, reported as OK.
            Run("wait 0.1", "click AVTextInputBox.ButtonOk_OnClick");
            Assert.Equal(AVTextInputBoxResponse.OK, answer);
        }

        [Fact]
        public void AMeteorShowerRampageRainsMeteorsThatBlowACarUpOnceAndClearThemselves()
        {
            PlayAs(Host.Characters.Griffin);
            Rampage();
            Run("wait 0.3");
            Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Meteor>());
            // Two meteors land on one car: it scores once and stops.
            Vehicle car = Find<FantasyWorldManager>().vehicleManager.activeNonHostileVehicles[0];
            // Two meteors are moved onto the same car, with a short wait after each so each
            // landing is handled before the next one.
            foreach (Meteor meteor in UnityEngine.Object.FindObjectsOfType<Meteor>().Take(2))
            {
                meteor.transform.position = car.transform.position;
                Run("wait 0.02");
            }
            // Progress 1 rather than 2 shows the car scored once although two meteors hit it.
            Assert.Equal(1, AVAchievementManager.Instance.AchievementList.First(a => a.Type == car.achievementType).Progress);
            Assert.True(Field<bool>(car, "hasExploded"));
            // Six more seconds ends the rampage; 1.5 seconds after that, every meteor has removed
            // itself.
            Run("wait 6");
            Assert.False(GameData.inRampage);
            Run("wait 1.5");
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<Meteor>());
        }

        [Fact]
        public void ADragonRampageShowsItsDragonsFireRingAndLight()
        {
            // The launch gift: the game unlocks this dragon for everyone.
            SeenEventsPage();
            // The alligator is picked from the character screen without buying it, which works
            // only because it is already unlocked.
            Run("click StartScreen.CharacterBtn_OnClick", "click KensCharacterSelectScreen.SelectCharacter " + Host.Characters.Alligator, "click KensCharacterSelectScreen.PlayBtn_OnClick");
            Rampage();
            Assert.True(Player.dragonRampageObj[0].activeSelf);
            Assert.True(Player.fireRing.activeSelf);
            // The game light turns red during the dragon rampage; 5.1 seconds later the dragon is
            // hidden and the light is white again, so this rampage ends within that time.
            Assert.Equal(Color.red, Find<GameController>().gameLight.color);
            Run("wait 5.1");
            Assert.False(Player.dragonRampageObj[0].activeSelf);
            Assert.Equal(Color.white, Find<GameController>().gameLight.color);
        }

        [Fact]
        public void TrailsFollowTheWalkAndTheRampage()
        {
            PlayAs(Host.Characters.Shrimp);
            Rampage();
            Run("wait 1");
            Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<TrailParticle>());
            // One second into the rampage, trail particles are in the scene and the first emitter
            // can still spawn.
            Assert.True(Player.trailEmmiters[0].CanSpawn);
        }

        [Fact]
        public void AFrostCharacterBringsTheSnow()
        {
            // The first material's texture is read before and after picking the character:
            // choosing the polar bear swaps the ground from Grass to Snow.
            Material world = MaterialManager.Instance.materials[0].material;
            Assert.Equal("Grass", world.mainTexture.name);
            PlayAs(Host.Characters.PolarBear);
            Assert.Equal("Snow", MaterialManager.Instance.materials[0].material.mainTexture.name);
        }

        [Fact]
        public void AFallingBuildingTrailsDustUntilMostOfItsFall()
        {
            StartRun();
            Run("wait 2.2");
            // Single fails unless exactly one dust emitter exists 2.2 seconds into the run.
            FallingBuildingParticle dust = UnityEngine.Object.FindObjectsOfType<FallingBuildingParticle>().Single();
            BuildingPiece tower = UnityEngine.Object.FindObjectsOfType<BuildingPiece>().First(b => b.gameObject.layer == 10);
            // The dust stays within 2 units of the falling piece, and two seconds later it has
            // been switched off.
            Assert.True((tower.transform.position - dust.transform.position).magnitude < 2f);
            Run("wait 2");
            Assert.False(dust.gameObject.activeSelf);
        }

        [Fact]
        public void SmallSceneMotionsRun()
        {
            StartRun();
            GameData.threatLevel = 3;
            PoliceLights lights = null;
            // Polls up to 60 times at half-second steps, 30 seconds of game time, until police
            // lights appear at threat level 3.
            for (int i = 0; i < 60 && lights == null; i++)
            {
                Run("wait 0.5");
                lights = UnityEngine.Object.FindObjectsOfType<PoliceLights>().FirstOrDefault();
            }
            GameObject[] pair = Field<GameObject[]>(lights, "Lights");
            // The sum of both lights' x scales is compared 0.1 seconds apart; a change shows the
            // lights are pulsing.
            float scale = pair[0].transform.localScale.x + pair[1].transform.localScale.x;
            Run("wait 0.1");
            Assert.NotEqual(scale, pair[0].transform.localScale.x + pair[1].transform.localScale.x);
            // InRange is inclusive: the scrolling texture's offset must have moved to between
            // 0.001 and 1.
            Assert.InRange(Field<float>(Find<ScrollTexture>(), "offsetX"), 0.001f, 1f);
            Assert.False(EngineRuntime.AllObjects.First(g => g.name == "webOnlyBanner").activeSelf);
            Assert.Equal(TransparencySortMode.Orthographic, Find<GameController>().gameCamera.transparencySortMode);
            Assert.NotNull(Field<Camera>(Find<PortalTextureSetup>(), "portalCamera").targetTexture);
        }

        [Fact]
        public void SeasonalPanelsShowOnlyInsideTheirYearlyWindow()
        {
            // A period that starts yesterday, with 3 as its window, includes today; one starting
            // two days ahead does not. Day and month are taken from the same shifted date, so a
            // window crossing a month end is covered.
            Assert.True(DateEnabled.IsOnPeriod(new Vector2(DateTime.Now.AddDays(-1).Day, DateTime.Now.AddDays(-1).Month), 3));
            Assert.False(DateEnabled.IsOnPeriod(new Vector2(DateTime.Now.AddDays(2).Day, DateTime.Now.AddDays(2).Month), 3));
            bool december = DateTime.Now.Month == 12;
            // The seasonal text is active only when the test runs in December.
            Assert.Equal(december, EngineRuntime.AllObjects.Any(g => g.name == "seasonalText" && g.activeInHierarchy));
        }

        [Fact]
        public void TheScreenshotKeySavesNumberedScreenshots()
        {
            // The game writes under the working directory: here, the test's own folder.
            string working = Directory.GetCurrentDirectory();
            // The working directory is process-wide, so it is moved to the test's data folder and
            // restored in finally even if an assert fails.
            Directory.CreateDirectory(Application.persistentDataPath);
            Directory.SetCurrentDirectory(Application.persistentDataPath);
            try
            {
                Relaunch();
                // Two presses of A give two files numbered from 0.
                Run("press A", "release A", "press A", "release A");
                Assert.True(File.Exists("Screenshots/Screenshot-0.png"));
                Assert.True(File.Exists("Screenshots/Screenshot-1.png"));
            }
            finally
            {
                Directory.SetCurrentDirectory(working);
            }
        }

        [Fact]
        public void BuildingsAndPropsExportInTheLevelDataFormat()
        {
            BuildingPiece building = UnityEngine.Object.FindObjectsOfType<BuildingPiece>().First(b => b.name == "shop");
            // The exported string deserializes as a TileData.Piece: the name and local x carry
            // over, and RY is 90 to three decimals.
            TileData.Piece piece = JsonConvert.DeserializeObject<TileData.Piece>((string)building.GetJson());
            Assert.Equal("shop", piece.Name);
            Assert.Equal(building.transform.localPosition.x, piece.X);
            Assert.Equal(90f, piece.RY, 3);
            PropPiece prop = UnityEngine.Object.FindObjectsOfType<PropPiece>().First();
            Assert.Equal(prop.name, JsonConvert.DeserializeObject<TileData.Piece>((string)prop.GetJson()).Name);
        }

        [Fact]
        public void NumbersAreShortenedAndGrouped()
        {
            // 50,000,000 becomes 50M; 999,999 stays under a million, so it is written in thousands
            // and rounds up to 1000K rather than 1M.
            Assert.Equal("50M", 50000000L.ToCompressed());
            Assert.Equal("1000K", 999999.ToCompressed());
            // The minus sign is kept and the digits are grouped in threes with the given
            // separator.
            Assert.Equal("-123,456", AVMathFunctions.NumberCoder(-123456, ","));
            // (2,1) lies 1 to the right of the pivot (1,1); turned 90 degrees it lands 1 above the
            // pivot, at (1,2).
            Vector2 turned = AVMathFunctions.RotatePoint(new Vector2(2, 1), new Vector2(1, 1), 90);
            Assert.Equal(1f, turned.x, 3);
            Assert.Equal(2f, turned.y, 3);
        }
    }
}
