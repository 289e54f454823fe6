/*
 * Drives the game's services end to end through the test harness: monthly event progress and
 * rewards, achievements, per-mode leaderboards, notifications on app pause, and ad consent. Each
 * test scripts the game with Run commands such as clicks and waits. It then checks SaveData,
 * GameData, the current menu, the printed log or the state recorded on the service objects. Most
 * tests end their run through Die.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ServiceTests : GameTest
    {
        /// <summary>
        /// The casts expose the recorded state that tests read, such as Unlocked, Scores and
        /// Notifications; they throw InvalidCastException if the plugin holds another type.
        /// </summary>
        GameServicesService Services => (GameServicesService)PluginInterface.GameServicesInstance;
        DeviceService Device => (DeviceService)PluginInterface.NativeInstance;

        /// <summary>
        /// Ends the current run by zeroing health, then waits 4 so game over, score saving and
        /// event and achievement updates have run before the caller asserts.
        /// </summary>
        void Die()
        {
            GameData.playerHealth = 0;
            Run("wait 4");
        }

        [Fact]
        public void TheMonthlyEventStartsCountsRunsAndPaysMilestones()
        {
            // The first visit to the events page starts event number 1, shown with 30 remaining.
            Run("click StartScreen.GoToEvents");
            Assert.IsType<MonthlyEvent>(CurrentMenu);
            Assert.True(SaveData.MonthlyEventActive);
            Assert.Equal(1, SaveData.MonthlyEventNumber);
            Assert.Contains("timeRemainingNumberText: 30", Show());
            Run("click MonthlyEvent.Close_OnClick");
            Assert.IsType<StartScreen>(CurrentMenu);

            StartRun();
            Run("wait 3");
            int score = GameData.score;
            Die();
            Assert.Equal(score, SaveData.MonthlyEventScore);
            // GetRewardAvailable returns -1 when nothing is collectable; after the 50000000 run it
            // returns 0, the first milestone.
            Assert.Equal(-1, Find<MonthlyEvent>().GetRewardAvailable());

            // A run worth the first milestone.
            Run("click GameOver.RetryBtn_OnClick", "wait 6.5");
            StartRun();
            GameData.score = 50000000;
            Die();
            Run("click GameOver.EventRewardsClick");
            // The harness answers that no button is shown for the cheat handler, so the click does
            // nothing and the reward state stays the same.
            Assert.Equal("no button shown for MonthlyEvent.BrarerixsCheatButton_OnClick\n", game.Run("click MonthlyEvent.BrarerixsCheatButton_OnClick"));
            Assert.Equal(0, Find<MonthlyEvent>().GetRewardAvailable());
            int coins = SaveData.Coins;
            // Collecting pays 100 coins and leaves nothing further to collect.
            Run("click MonthlyEvent.CollectReward_OnClick", "wait 5");
            Assert.Equal(coins + 100, SaveData.Coins);
            Assert.Equal(-1, Find<MonthlyEvent>().GetRewardAvailable());
        }

        [Fact]
        public void AMonsterEggRewardHatchesACharacterForFree()
        {
            // Opening and closing the events page starts the event before the run is scored.
            Run("click StartScreen.GoToEvents", "click MonthlyEvent.Close_OnClick");
            StartRun();
            // A run worth the first three milestones.
            GameData.score = 500000000;
            Die();
            int unlocked = SaveData.CharactersUnlocked, coins = SaveData.Coins;
            // Collecting every unclaimed milestone at once gives 100 coins, 3 rampage juices and
            // an egg, which opens the unlock screen.
            Run("click GameOver.EventRewardsClick", "click MonthlyEvent.CollectUnclaimedRewards_OnClick");
            Assert.Equal(coins + 100, SaveData.Coins);
            Assert.Equal(3, SaveData.RampageJuices);
            Assert.IsType<BoughtCharacterUnlockScreen>(CurrentMenu);
            Run("click BoughtCharacterUnlockScreen.TouchArea_OnClick");
            Assert.Equal(unlocked + 1, SaveData.CharactersUnlocked);
            // Coins are unchanged after hatching, so the character cost nothing.
            Assert.Equal(coins + 100, SaveData.Coins);
        }

        [Fact]
        public void ThirtyDaysOnTheEventPausesForSeventyTwoHours()
        {
            Run("click StartScreen.GoToEvents", "click MonthlyEvent.Close_OnClick");
            StartRun();
            // A run worth every milestone, the last a dragon egg, left uncollected.
            GameData.score = 1000000000;
            Die();
            // Backdating the start past the event length and then relaunching lets startup find
            // the event expired and move it into the buffer.
            SaveData.MonthlyEventStartDate = DateTime.Now.AddDays(-31);
            Relaunch();
            Run("wait 0.1");
            Assert.False(SaveData.MonthlyEventActive);
            Assert.True(SaveData.MonthlyEventInBuffer);
            // The uncollected last milestone has already granted one dragon token by the time the
            // event expires.
            Assert.Equal(1, SaveData.DragonUnlockTokens);
            Run("click StartScreen.GoToEvents", "wait 0.1");
            Assert.Contains("eventEndedText: ", Show());
            // Collecting the dragon egg in the pause hatches a dragon and keeps the earned token.
            Run("click MonthlyEvent.CollectUnclaimedRewards_OnClick");
            Assert.IsType<BoughtCharacterUnlockScreen>(CurrentMenu);
            // Hatching from the pause leaves the token count at 1.
            Assert.Equal(1, SaveData.DragonUnlockTokens);
        }

        [Fact]
        public void ADragonEggPurchaseGoesThroughBillingUnpaid()
        {
            SaveData.DragonUnlockTokens = 1;
            // With one token the purchase goes to the billing log, and the character count rises
            // to 2.
            Run("click StartScreen.GoToEvents", "click MonthlyEvent.OpenDragonEggWindow_OnClick", "click MonthlyEvent.PurchaseDragonEgg_OnClick");
            Assert.Contains("[billing] purchase of", Printed);
            Assert.Equal(2, SaveData.CharactersUnlocked);
        }

        [Fact]
        public void OneRunAchievementsResetEachRunAndUnlockWhenReached()
        {
            SeenEventsPage();
            StartRun();
            GameData.score = 300;
            Die();
            // Progress of this one-run achievement mirrors the score of the current run: 300 here.
            AVAchievementID score = AVAchievementManager.Instance.AchievementList.First(a => a.Name == "Score 10000");
            Assert.Equal(300, score.Progress);
            Run("click GameOver.RetryBtn_OnClick", "wait 6.5");
            StartRun();
            // A new run resets progress to 0 rather than adding 12000 to 300, so the unlock below
            // comes from one run's score alone.
            Assert.Equal(0, score.Progress);
            GameData.score = 12000;
            Die();
            Assert.Contains("Score 10000", Services.Unlocked);
            Run("click GameOver.AchBtn_OnClick");
            Assert.Contains("Score 10000 12000/10000 unlocked", Printed);
        }

        [Fact]
        public void AnAchievementUnlocksOnceAcrossARelaunch()
        {
            AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.DestroyHelicopters, 1);
            Relaunch();
            AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.DestroyHelicopters, 1);
            // One unlock of progress and a second after relaunch must print the unlock message
            // exactly once.
            Assert.Single(Printed.Split('\n'), l => l.Contains("achievement unlocked: Chopper Down"));
        }

        [Fact]
        public void BestScoresArePostedPerModeAndListed()
        {
            SeenEventsPage();
            Buy(Host.Characters.Medieval);
            StartRun();
            GameData.score = 4321;
            Die();
            // A Medieval run records and posts to the Medieval board only; no general Best Score
            // entry is posted.
            Assert.Equal(4321, SaveData.BestMedievalScore);
            Assert.Equal(4321, Services.Scores["Medieval Score"]);
            Assert.False(Services.Scores.ContainsKey("Best Score"));
            Run("click GameOver.LeaderBtn_OnClick");
            Assert.Contains("Medieval Score: 4321", Printed);
            Relaunch();
            // The posted score is still present after a relaunch.
            Assert.Equal(4321, Services.Scores["Medieval Score"]);
        }

        [Fact]
        public void PausingTheAppSchedulesRemindersAndResumingCancelsThem()
        {
            PlayerPrefs.SetInt("GiftsCollected", 3);
            Run("click StartScreen.GoToEvents", "click MonthlyEvent.Close_OnClick", "pause-app");
            // The first token of each notification is its id; index 1, id #3, is the event-ending
            // reminder.
            Assert.Equal(new[] { "#0", "#3", "#4" }, Device.Notifications.Select(n => n.Split(' ')[0]));
            Assert.Contains("Monthly Event ending soon!", Device.Notifications[1]);
            Run("resume-app");
            Assert.Empty(Device.Notifications);
            Assert.Contains("[device] notifications cancelled", Printed);
        }

        [Fact]
        public void AnEeaAnswerOpensTheConsentPopupAndYesIsStored()
        {
            // Stubs the vendor lookup response so that startup after the relaunch reads the EEA
            // flag as true and shows the popup.
            Answer("https://adservice.google.com/getconfig/pubvendors", "{\"is_request_in_eea_or_unknown\": true}");
            Relaunch();
            Run("wait 1");
            Assert.True(Find<AVConsentForm>().Popup.activeSelf);
            Run("click AVConsentForm.YesOnClick");
            Assert.True(AVConsentForm.HasPickedConsent);
            Assert.True(AVConsentForm.PersonalisedAdsAllowed);
        }

        [Fact]
        public void TheEeaLookupRetriesOfflineAndConsentIsStored()
        {
            Run("wait 1");
            // One lookup after a second and a second lookup 30 waits later show the retry while
            // offline; no consent is picked meanwhile.
            Assert.Single(WWW.Requested, u => u.Contains("pubvendors"));
            Run("wait 30");
            Assert.Equal(2, WWW.Requested.Count(u => u.Contains("pubvendors")));
            Assert.False(AVConsentForm.HasPickedConsent);

            // Forcing the flag lets the settings screen reopen the consent popup.
            AVConsentForm.isInEEAOrUnknown = true;
            Run("click StartScreen.SettingsBtn_OnClick", "click SettingsScreen.UpdateConsent_OnClick");
            Assert.True(Find<AVConsentForm>().Popup.activeSelf);
            Run("click AVConsentForm.NoOnClick");
            Assert.True(AVConsentForm.HasPickedConsent);
            Assert.False(AVConsentForm.PersonalisedAdsAllowed);
            // Answering No stores a choice with personalised ads off and hides the popup.
            Assert.False(Find<AVConsentForm>().Popup.activeSelf);
        }
    }
}
