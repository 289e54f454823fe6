/*
 * Runs the end-of-run screen. Each time it is enabled it picks a newspaper or starter-pack header,
 * writes a random headline, records per-mode best scores and pushes new bests to a leaderboard,
 * then shows one offer: the buy panel, the try panel, or a set of slide-in bars. Coroutines
 * started on MenuManager animate the bars, the share buttons and the bottom button strip.
 * RotateNewsPaper runs on this object and reveals the scores and buttons in turn. MyUpdate keeps
 * the character button, the gift countdown and the character bar in step with coins and the gift
 * timer. Rewarded-video callbacks hooked up in MyStart pay out coins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOver : Menu {
    
    /// <summary>
    /// Records which header MyEnable chose for this showing.
    /// </summary>
    private bool isPack = false;
    /// <summary>
    /// Instance flag, so the promo ad shows at most once while this object lives.
    /// </summary>
    private bool shownPromo = false;
   
    public GameObject LoadPanl;
    public AVPromoAdRenderer promoAd;
    public GameController gameController;
    public GameObject retryBtn;
    public GameObject shareBtn;
    public GameObject settingsBtn;
    public GameObject leaderBtn;
    public GameObject achBtn;

    public RectTransform baseButtonHolder;

    public RenderTexture renderTexture;
    public Camera newsPaperCamera;
    public GameObject newspaper;
    public GameObject newspaperSet;
    public GameObject starterPackSet;
    public RectTransform[] slideInBars;
    public GameObject videoBtn;
    public GameObject giftBtn;
    public GameObject characterBtn;
    public Text videoText;
    public Text giftTxt;
    public Text moneyToPrizeTxt;
    public GiftPanel giftPanel;
    public HatchCharacterPanel characterPanel;
    public Text headline;
    public Text subText;
    /// <summary>
    /// Set by GiftBtn_OnClick and cleared in MyEnable. While set, MyUpdate leaves the gift button
    /// and its label alone.
    /// </summary>
    private bool earnedThisTime;
    public TryCharacterPanel tryCharacterPanel;
    public BuyCharacterPanel buyCharacterPanel;
    public GameObject ratePanel;
    public GameObject videoPanel;

    public Text currentScore;
    public Text bestScore;
    public GameObject rateBtn;
    /// <summary>
    /// The layout's open positions, read in MyStart. ShowShareBtns tweens the buttons back to
    /// these.
    /// </summary>
    public Vector2 fbStart;
    public Vector2 twitterStart;
    public RectTransform facebookBtn;
    public RectTransform twitterBtn;
    /// <summary>
    /// True while MoveShareButtons runs. Every share toggle checks it, so two tweens never fight
    /// over the same anchoredPosition.
    /// </summary>
    private bool movingShareBtns = false;
    public GameObject cowIcon;
    public GameObject pumpkinIcon;

    [SerializeField]
    private StarterPackScreen sps = null;
    [SerializeField]
    private MonthlyEvent events = null;
    private bool showingShareButtons;
    public GameObject houseAd;

    public override void MyStart() {
        // The open positions are stored first, then both buttons collapse onto their parent origin
        // with their depth kept.
        fbStart = facebookBtn.anchoredPosition;
        twitterStart = twitterBtn.anchoredPosition;
        facebookBtn.transform.localPosition = new Vector3(0, 0, facebookBtn.transform.localPosition.z);
        twitterBtn.transform.localPosition = new Vector3(0, 0, twitterBtn.transform.localPosition.z);
        giftPanel.gameObject.SetActive(false);
        characterPanel.gameObject.SetActive(false);
        // The build flag picks a single video provider. VideoWatched then filters by placement
        // name.
        if (GameData.CompileForAmazon == true) {
            AVAdColonyManager.AdColonyAdsInstance.OnVideoWatched += VideoWatched;
        } else {
            PluginInterface.UnityAdsInstance.OnVideoWatched += VideoWatched;
       }

    }

    public void AchBtn_OnClick() {
        PluginInterface.GameServicesInstance.ShowAchievements();
    }

    public void TwitterBtn_OnClick() {
    }

    public void FacebookBtn_OnClick() {
    }

    public void LeaderBtn_OnClick() {
        PluginInterface.GameServicesInstance.ShowLeaderboards();
    }

    public void SettingsBtn_OnClick() {
        MenuManager.Instance.ShowSettingsScreen();
    }

    public void RateBtn_OnClick()
    {
        Debug.Log("RATE_CLiCK");
        // Rated is set before the store opens, so SlideInBars stops forcing the rate bar even if
        // the user leaves the store without rating.
        SaveData.Rated = true;
        if (GameData.CompileForAmazon == true) {
            Application.OpenURL("amzn://apps/android?p=" + Application.identifier);
        } else {
            PluginInterface.NativeInstance.OpenStoreToRate();
        }
    }

    public void ShareBtn_OnClick() {
        // Clicks made while a slide is running are ignored.
        if (movingShareBtns == false) {
            if (showingShareButtons) {
                HideShareBtns();
            } else {
                ShowShareBtns();
            }
        }
    }

    public void HideShareBtns() {
        if (movingShareBtns == false) {
            showingShareButtons = false;
            // Zero is the same collapsed spot MyEnable snaps the buttons to.
            MenuManager.Instance.StartCoroutine(MoveShareButtons(Vector2.zero, Vector2.zero));
        }
    }

    public void ShowShareBtns() {
        if (movingShareBtns == false) {
            showingShareButtons = true;
            MenuManager.Instance.StartCoroutine(MoveShareButtons(fbStart, twitterStart));
        }
    }

    /// <summary>
    /// Moves both buttons in a straight line from where they are now to the targets. At a speed
    /// factor of 4 this takes about a quarter second of unscaled time, so it still runs when
    /// timeScale is zero.
    /// </summary>
    IEnumerator MoveShareButtons(Vector2 fb, Vector2 twitter) {

        movingShareBtns = true;

        // These locals shadow the fields, so the tween starts from the current position, not the
        // stored open one.
        Vector2 fbStart = facebookBtn.anchoredPosition;
        Vector2 twitterStart = twitterBtn.anchoredPosition;

        float time = 0;
        while (time < 1) {
            time += Time.unscaledDeltaTime * 4;
            if (time > 1) {
                time = 1;
            }
            // The wait comes before the assignment, so the final pass, with time clamped to 1,
            // lands exactly on the target.
            yield return new WaitForEndOfFrame();

            facebookBtn.anchoredPosition = Vector2.Lerp(fbStart, fb, time);
            twitterBtn.anchoredPosition = Vector2.Lerp(twitterStart, twitter, time);
        }
        movingShareBtns = false;
    }


    private string OurTempSquareImageLocation() {
        // Builds a file path inside the app's persistent data folder.
        return Application.persistentDataPath + "/p.png";
    }

    public void CharacterBtn_OnClick() {
        // With under 100 coins left after the hatch the character bar is pushed back off screen by
        // its own width and hidden, and MyUpdate slides it in again once the coins reach 100.
        if (SaveData.Coins < 200) {
            slideInBars[2].anchoredPosition = new Vector2(slideInBars[2].sizeDelta.x, slideInBars[2].anchoredPosition.y);
            slideInBars[2].gameObject.SetActive(false);
        }
        // With this flag set, SlideInBars moves from its second bar set to the one that also
        // includes bar 0.
        RetentionSaveData.RecievedFreeCharacter = true;
        MenuManager.Instance.ShowHatchCharacterScreen(true);
    }

    public void GiftBtn_OnClick() {
        giftPanel.gameObject.SetActive(true);
        giftBtn.gameObject.SetActive(false);
        // AnimateAmount returns the coin count that the label shows next to the prefix.
        int coins = giftPanel.AnimateAmount();
        giftTxt.text = "\u5956\u52b1 " + coins.ToString();
        earnedThisTime = true;
        // earnedThisTime, set just above, stops MyUpdate from showing the button again before the
        // next MyEnable.
        RetentionSaveData.ClaimGift();
    }

    void VideoWatched(string obj) {
        // Only the "gift" placement pays out: 40 coins with the doubler, otherwise 20. Coins are
        // saved at once and the button is hidden, so one view pays once per showing. MyEnable
        // shows the button again.
        if (obj.Equals("gift")) {
            if (GameData.CoinDoubler == true) {
                SaveData.Coins += 40;
                videoText.text = "\u5956\u52b1 40";
            } else {
                SaveData.Coins += 20;
                videoText.text = "\u5956\u52b1 20";
            }
            SaveData.SaveCoins();
            videoBtn.gameObject.SetActive(false);
        }
    }

    public override void MyEnable() {
        // Snaps the share buttons shut with no tween, whatever state they were left in.
        facebookBtn.anchoredPosition = Vector2.zero;
        twitterBtn.anchoredPosition = Vector2.zero;

        // The house-ad data is requested only once per session, guarded by GameData.LoadedInters.
        if (GameData.LoadedInters == false) {
            GameData.LoadedInters = true;
            PluginInterface.HouseAdInstance.GetXMLFromServer(true);
        }

        // The starter pack replaces the newspaper only while the deal is active and TotalPlays is
        // odd. For example, play 3 shows the pack and play 4 shows the newspaper.
        if (sps.StarterDealActive() && SaveData.TotalPlays%2!=0) {
            newspaperSet.SetActive(false);
            starterPackSet.SetActive(true);
            isPack = true;
        } else {
            newspaperSet.SetActive(true);
            starterPackSet.SetActive(false);
            isPack = false;
        }

        // A trial takes its lines from the trial character, otherwise from the current one. Each
        // tagline is a format string whose {0} gets the score with thousands separators: the cow
        // score in cow mode, the plain score otherwise (pumpkin runs included).
        if (GameData.InTrial) {
            string[] headlines = gameController.GetCharacterPrefabForId(GameData.TrialCharacter).headlines;
            string[] taglines = gameController.GetCharacterPrefabForId(GameData.TrialCharacter).taglines;
            if (GameData.CanSpawnCows) {
                headline.text = headlines[Random.Range(0, headlines.Length)].ToUpper();
                subText.text = string.Format(taglines[Random.Range(0, taglines.Length)], GameData.cowScore.ToString("N0"));
            } else {
                headline.text = headlines[Random.Range(0, headlines.Length)].ToUpper();
                subText.text = string.Format(taglines[Random.Range(0, taglines.Length)], GameData.score.ToString("N0"));
            }
        } else {
            string[] headlines = gameController.GetCharacterPrefabForId(SaveData.CurrentCharacter).headlines;
            string[] taglines = gameController.GetCharacterPrefabForId(SaveData.CurrentCharacter).taglines;
            if (GameData.CanSpawnCows) {
                headline.text = headlines[Random.Range(0, headlines.Length)].ToUpper();
                subText.text = string.Format(taglines[Random.Range(0, taglines.Length)], GameData.cowScore.ToString("N0"));
            } else {
                headline.text = headlines[Random.Range(0, headlines.Length)].ToUpper();
                subText.text = string.Format(taglines[Random.Range(0, taglines.Length)], GameData.score.ToString("N0"));
            }
        }

        // Leaderboard slots: 0 normal, 1 cow, 2 fantasy, 3 pumpkin. Cow mode wins over pumpkin,
        // which wins over the fantasy environment. A score is submitted only when it beats the
        // stored best.
        if (GameData.CanSpawnCows) {
            if (GameData.cowScore > SaveData.BestCowScore) {
                SaveData.BestCowScore = GameData.cowScore;
                PluginInterface.GameServicesInstance.UpdateLeaderboard(PluginInterface.GameServicesInstance.leaderBoardList[1], SaveData.BestCowScore);
            }
        } else if (GameData.CanSpawnPumpkins) {
            if (GameData.pumpkinScore > SaveData.BestPumpkinScore) {
                SaveData.BestPumpkinScore = GameData.pumpkinScore;
                PluginInterface.GameServicesInstance.UpdateLeaderboard(PluginInterface.GameServicesInstance.leaderBoardList[3], SaveData.BestPumpkinScore);
            }
        } else if (gameController.GetEnvironment() == PlayerController.Environment.FANTASY) {
            if (GameData.score > SaveData.BestMedievalScore) {
                SaveData.BestMedievalScore = GameData.score;
                PluginInterface.GameServicesInstance.UpdateLeaderboard(PluginInterface.GameServicesInstance.leaderBoardList[2], SaveData.BestMedievalScore);
            }
        } else {
            if (GameData.score > SaveData.BestScore) {
                SaveData.BestScore = GameData.score;
                PluginInterface.GameServicesInstance.UpdateLeaderboard(PluginInterface.GameServicesInstance.leaderBoardList[0], SaveData.BestScore);
            }
        }
        // The icon and score follow the same mode order. The dollar prefix marks only the two
        // plain-score modes.
        if (GameData.CanSpawnCows) {
            cowIcon.SetActive(true);
            pumpkinIcon.SetActive(false);
            currentScore.text = GameData.cowScore.ToString("N0");
            bestScore.text = "最好:" + SaveData.BestCowScore.ToString("N0");
        } else if (GameData.CanSpawnPumpkins) {
            cowIcon.SetActive(false);
            pumpkinIcon.SetActive(true);
            currentScore.text = GameData.pumpkinScore.ToString("N0");
            bestScore.text = "最好:" + SaveData.BestPumpkinScore.ToString("N0");
        } else if (gameController.GetEnvironment() == PlayerController.Environment.FANTASY) {
            cowIcon.SetActive(false);
            pumpkinIcon.SetActive(false);
            currentScore.text = "$" + GameData.score.ToString("N0");
            bestScore.text = "最好:$" + SaveData.BestMedievalScore.ToString("N0");
        } else {
            cowIcon.SetActive(false);
            pumpkinIcon.SetActive(false);
            currentScore.text = "$" + GameData.score.ToString("N0");
            bestScore.text = "最好:$" + SaveData.BestScore.ToString("N0");
        }

        if (SaveData.MonthlyEventActive) {
            // The event total always adds GameData.score, even in cow or pumpkin runs.
            SaveData.MonthlyEventScore += GameData.score;
        }

        // Every offer panel is hidden first, so the branch further down alone decides which one
        // appears.
        tryCharacterPanel.gameObject.SetActive(false);
        buyCharacterPanel.gameObject.SetActive(false);
        characterPanel.gameObject.SetActive(false);
        giftPanel.gameObject.SetActive(false);
        //reset bars to off screen and start game over animation
        for (int i = 0; i < slideInBars.Length; i++) {
            slideInBars[i].anchoredPosition = new Vector2(slideInBars[i].sizeDelta.x, slideInBars[i].anchoredPosition.y);
        }
        earnedThisTime = false;
        // The newspaper grows from zero to full scale over 0.5 s with iTween, while
        // RotateNewsPaper spins it over the same half second.
        newspaper.transform.localScale = new Vector3(0, 0, 0);
        AudioManager.Instance.PlaySound(AudioManager.Instance.newspaperSpinSound, true, 1f);
        StartCoroutine(RotateNewsPaper());

        Hashtable tween = new Hashtable();
        tween.Add("time", 0.5f);
        tween.Add("isLocal", true);
        tween.Add("x", 1f);
        tween.Add("y", 1f);
        tween.Add("z", 1f);
        iTween.ScaleTo(newspaper, tween);

        bool tryFreeCharacter = false;
        // The try panel needs all of these: not in a trial, at least 3 characters unlocked, more
        // than 5 plays and more than 300 game-time units since the last try panel, at least 11
        // characters still locked, under 100 coins, and no gift ready. For example, if it last
        // showed on play 10, play 16 is the first that qualifies. Its timestamps are stored as
        // soon as it is chosen.
        if (GameData.InTrial == false && SaveData.CharactersUnlocked >= 3 && SaveData.TotalPlays > SaveData.LastTryPanelPlays + 5 && SaveData.GameTime > SaveData.LastTryTime + 300 && SaveData.CharactersUnlocked + 10 < gameController.GetCharacterPrefabs().Length && SaveData.Coins < 100 && RetentionSaveData.IsGiftReady() == false) {
            tryFreeCharacter = true;
            SaveData.LastTryPanelPlays = SaveData.TotalPlays;
            SaveData.LastTryTime = SaveData.GameTime;
        }

        bool buyCharacter = false;
        // The buy panel needs more than 4 plays and more than 300 game-time units since it last
        // showed, at least 3 locked characters, under 100 coins, and no gift ready. Its timestamps
        // are stored only if its branch below wins.
        if (SaveData.TotalPlays > SaveData.LastBuyPanelPlays + 4 && SaveData.GameTime > SaveData.LastBuyTime + 300 && SaveData.CharactersUnlocked + 2 < gameController.GetCharacterPrefabs().Length && SaveData.Coins < 100 && RetentionSaveData.IsGiftReady() == false) {
            buyCharacter = true;
        }

        // Priority is trial, then try panel, then buy panel, then slide-in bars. Each trial
        // game-over counts TrialCount down and offers the buy panel. The trial ends when the count
        // reaches zero.
        if (GameData.InTrial == true) {
            SaveData.LastTryPanelPlays = SaveData.TotalPlays;
            GameData.TrialCount--;
            if (GameData.TrialCount <= 0) {
                GameData.InTrial = false;
            }
            ShowBuyCharacterPanel();
            newspaper.gameObject.SetActive(true);
        } else if (tryFreeCharacter == true) {
            ShowTryPanel();
            // The try panel is the only branch that hides the newspaper.
            newspaper.gameObject.SetActive(false);
        } else if (buyCharacter == true) {
            SaveData.LastBuyPanelPlays = SaveData.TotalPlays;
            SaveData.LastBuyTime = SaveData.GameTime;
            ShowBuyCharacterPanel();
            newspaper.gameObject.SetActive(true);
        } else {
            SlideInBars();
            newspaper.gameObject.SetActive(true);
        }

        // The video button and label are reset on every showing, undoing VideoWatched.
        videoText.text = "\u5956\u52b1";
        videoBtn.gameObject.SetActive(true);
        // Shows the coin gap: for example, 65 coins gives 35. MyUpdate then swaps this for its own
        // wording while the button stays hidden.
        moneyToPrizeTxt.text = (100 - SaveData.Coins) + " \u83b7\u5f97";
        if (SaveData.Coins >= 100) {
            characterBtn.gameObject.SetActive(true);
            moneyToPrizeTxt.gameObject.SetActive(false);
        } else {
            characterBtn.gameObject.SetActive(false);
            moneyToPrizeTxt.gameObject.SetActive(true);
        }

        // Parks the bottom strip below the screen. RotateNewsPaper slides it back in at the end of
        // its reveal.
        HideBottomBase();

        if (shownPromo == false) {
            shownPromo = true;
            if (GameData.CompileForAmazon == false) {
                promoAd.Show();
            }
        }
        if (AVConsentForm.HasPickedConsent == false && AVConsentForm.isInEEAOrUnknown == true) {
            AVConsentForm.Instance.Show();
        }
        // Opens the events page automatically after the first play, until
        // SaveData.HasSeenEventsPage is set.
        if (SaveData.TotalPlays > 0) {
            if (SaveData.HasSeenEventsPage == false) {
                EventRewardsClick();
            }
        }
    }

    public void EventRewardsClick() {
        MenuManager.Instance.ShowMonthlyEventScreen();
    }

    public void DealsClick() {
        MenuManager.Instance.ShowCharacterSelectScreen();
        sps.gameObject.SetActive(true);
    }

    public void NewspaperDealsClick() {
        // Acts only while the starter-pack header is showing. The purchase request runs in the
        // callback passed to PlayVideo.
        if (starterPackSet.activeInHierarchy) {
            //Click starter pack deal.
            CytarenSdk.PlayVideo(() => {
                PluginInterface.BillingInstance.RequestPurchase(sps.IAPDetails);
            });
        }
    }

    public void VideoClick() {
        CytarenSdk.PlayVideo(() => {
                // Schedules the next video with a 0–59 random offset (the integer Random.Range
                // excludes 60) and records the play count. SlideInBars reads both to space out bar
                // 0.
                SaveData.NextVideoTime = SaveData.GameTime + Random.Range(0, 60);
                SaveData.LastVideoPlayCount = SaveData.TotalPlays;
                if (GameData.CompileForAmazon == true) {
                    AVAdColonyManager.AdColonyAdsInstance.ShowRewardedVideo("gift");
                } else {
                    PluginInterface.UnityAdsInstance.ShowVideo("gift", "rewardedVideo");
                }
            }
        );
    }

    private void ShowBuyCharacterPanel() {
        buyCharacterPanel.gameObject.SetActive(true);
        buyCharacterPanel.SetUp();
    }

    private void ShowTryPanel() {
        tryCharacterPanel.gameObject.SetActive(true);
        tryCharacterPanel.SetUp(false);
    }

    /// <summary>
    /// Requests a fixed web address. Any error counts as offline. The callback runs only after the
    /// request finishes, so videoPanel updates after the bars have already started sliding.
    /// </summary>
    private IEnumerator checkInternetConnection(System.Action<bool> action) {
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null) {
            action(false);
        } else {
            action(true);
        }
    }

    private void SlideInBars() {
        // Entries 0 to 3 match slideInBars. The starting set grows with retention progress: the
        // gift bar first, then the character bar, then bar 0.
        bool[] bars = new bool[4];
        if (RetentionSaveData.RecievedFirstGift == false) {
            bars = new bool[] { false, true, false, false };
        } else if (RetentionSaveData.RecievedFreeCharacter == false) {
            bars = new bool[] { false, true, true, false };
        } else {
            bars = new bool[] { true, true, true, false };
        }
        // Bar 3 shows whenever the event reports a reward index of 0 or more.
        bars[3] = (events.GetRewardAvailable() >= 0);
        // Bar 2 is dropped when at most one character is still locked. For example, with 20
        // prefabs and 19 unlocked, it is hidden.
        if (bars[2] && SaveData.CharactersUnlocked + 1 >= gameController.GetCharacterPrefabs().Length) {
            bars[2] = false;
        }

        // A rate request forces bar 0 on and swaps its content from the video panel to the rate
        // panel.
        if (GameData.ShowRate && SaveData.Rated == false) {
            Debug.Log("showing rate");
            bars[0] = true;
            ratePanel.SetActive(true);
            videoPanel.SetActive(false);
        } else {
            ratePanel.SetActive(false);
            StartCoroutine(checkInternetConnection((isConnected) => {
                if (isConnected) {
                    if (GameData.CompileForAmazon == true) {
                        if (AVAdColonyManager.AdColonyAdsInstance.VideoAvailable()) {
                            // Internet Connection is On
                            videoPanel.SetActive(true);
                        } else {
                            videoPanel.SetActive(false);
                        }
                    } else {
                        if (PluginInterface.UnityAdsInstance.VideoAvailable("gift", "rewardedVideo")) {
                            videoPanel.SetActive(true);
                        } else {
                            videoPanel.SetActive(false);
                        }
                    }
                } else {
                    // Internet Connection is Off
                    videoPanel.SetActive(false);
                }
            }));
        }

        if (bars[0] && GameData.ShowRate == false) {
            // Without a rate request, bar 0 needs more than 60 units past NextVideoTime and at
            // least 2 plays since the last video. The empty branch keeps it.
            if (SaveData.GameTime > SaveData.NextVideoTime + 60 && SaveData.TotalPlays >= SaveData.LastVideoPlayCount + 2) {
            } else {
                bars[0] = false;
            }
        }
        if (bars[1]) {
            // When the gift is more than 20 away, bar 1 shows only every third time. Starting from
            // 3, the counter gives hidden, hidden, shown, then resets. A near gift or a rate
            // request shows it and resets the counter.
            if (RetentionSaveData.GetTimeToNextGift() > 20) {
                GameData.ToShowMiddleBar--;
                if (GameData.ToShowMiddleBar > 0 && GameData.ShowRate == false) {
                    bars[1] = false;
                } else {
                    GameData.ToShowMiddleBar = 3;
                }
            } else {
                GameData.ToShowMiddleBar = 3;
            }
        }
        // Bar 2 is throttled the same way, but only while coins are under 100.
        if (bars[2] && SaveData.Coins < 100) {
            GameData.ToShowBottomBar--;
            if (GameData.ToShowBottomBar > 0 && GameData.ShowRate == false) {
                bars[2] = false;
            } else {
                GameData.ToShowBottomBar = 3;
            }
        }
        // The rate request is used up after one showing.
        GameData.ShowRate = false;
        // Visible bars start 0.5 s in and each later one 0.25 s after the last: 0.5, 0.75, 1.0.
        // Hidden bars take no slot.
        float delay = 0.5f;
        for (int i = 0; i < slideInBars.Length; i++) {
            slideInBars[i].anchoredPosition = new Vector2(slideInBars[i].sizeDelta.x, slideInBars[i].anchoredPosition.y);
            if (bars[i]) {
                slideInBars[i].gameObject.SetActive(true);
                MenuManager.Instance.StartCoroutine(SlideInBar(delay, slideInBars[i]));
                delay += 0.25f;
            } else {
                slideInBars[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Moves the bar from its offset x to 0 in a straight line over about a third of a second of
    /// unscaled time. The start delay uses WaitForSeconds, which follows timeScale.
    /// </summary>
    private IEnumerator SlideInBar(float delay, RectTransform bar) {
        yield return new WaitForSeconds(delay);
        float time = 0;
        Vector2 start = bar.anchoredPosition;
        while (time < 1) {
            time += Time.unscaledDeltaTime * 3;
            if (time > 1) {
                time = 1;
            }
            bar.anchoredPosition = new Vector2(start.x * (1 - time), start.y);
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator RotateNewsPaper() {
        // time counts down from 0.5, so the angle falls from 5 + 1080 (three full turns) to rest
        // at 5 degrees. This loop uses scaled deltaTime, unlike the other tweens.
        float time = 0.5f;
        while (time >= 0) {
            newspaper.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 5 + time * 2160));
            time -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        AudioManager.Instance.PlaySound(AudioManager.Instance.newspaperLandSound, true, 1f);
        newspaper.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 5));
        // The scores appear when the paper lands, the buttons half a second later, then the bottom
        // strip slides in.
        bestScore.gameObject.SetActive(true);
        currentScore.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        retryBtn.gameObject.SetActive(true);
        settingsBtn.gameObject.SetActive(true);

        shareBtn.gameObject.SetActive(true);
        leaderBtn.gameObject.SetActive(true);
        achBtn.gameObject.SetActive(true);
        MoveInBase();
    }

    private void MoveInBase() {
        MenuManager.Instance.StartCoroutine(ShowBase());
    }

    /// <summary>
    /// Raises the strip from minus its own height to 0 over about a third of a second of unscaled
    /// time.
    /// </summary>
    private IEnumerator ShowBase() {
        float time = 0;
        while (time < 1) {
            time += Time.unscaledDeltaTime * 3;
            if (time > 1) {
                time = 1;
            }
            baseButtonHolder.anchoredPosition = new Vector2(baseButtonHolder.anchoredPosition.x, -baseButtonHolder.sizeDelta.y * (1 - time));
            yield return new WaitForEndOfFrame();
        }
    }

    private void HideBottomBase() {
        baseButtonHolder.anchoredPosition = new Vector2(baseButtonHolder.anchoredPosition.x, -baseButtonHolder.sizeDelta.y);
    }

    private void OnDisable() {
        // Leaves the strip at its shown position when the screen is disabled, including mid-slide.
        baseButtonHolder.anchoredPosition = new Vector2(baseButtonHolder.anchoredPosition.x, 0);
    }

    public override void MyUpdate() {
        // Shows the character button as soon as coins reach 100 while the screen is open, for
        // example after a gift or a video.
        if (characterBtn.gameObject.activeSelf == false) {
            if (SaveData.Coins >= 100) {
                characterBtn.gameObject.SetActive(true);
                moneyToPrizeTxt.gameObject.SetActive(false);
            } else {
                moneyToPrizeTxt.text = "\u8fd8\u5dee" + (100 - SaveData.Coins) + "\u91d1\u5e01\u5f00\u542f";
            }
        }

        // Coins at 100 or more bring bar 2 back with no delay, even if SlideInBars or
        // CharacterBtn_OnClick hid it.
        if (SaveData.Coins >= 100 && slideInBars[2].gameObject.activeSelf == false) {
            slideInBars[2].gameObject.SetActive(true);
            MenuManager.Instance.StartCoroutine(SlideInBar(0, slideInBars[2]));
        }

        // The game controller keeps updating behind this menu.
        gameController.MyUpdate(true);
        double time = RetentionSaveData.GetTimeToNextGift();
        // The countdown is read as seconds. Under 60 it shows whole seconds. Under an hour it
        // shows minutes rounded up: 125 gives 2 + 1 = 3. Beyond that it shows hours rounded up:
        // 3700 gives 2.
        if (time <= 0 && earnedThisTime == false) {
            giftBtn.gameObject.SetActive(true);
            giftTxt.text = "\u514d\u8d39\u793c\u7269";
        } else {
            if (earnedThisTime == false) {
                giftBtn.gameObject.SetActive(false);
                if (time < 60) {
                    giftTxt.text = "\u514d\u8d39\u793c\u7269: " + (int)time + "秒";
                } else if (time < 60 * 60) {
                    giftTxt.text = "\u514d\u8d39\u793c\u7269: " + ((int)(time / 60) + 1) + "分";
                } else {
                    giftTxt.text = "\u514d\u8d39\u793c\u7269: " + ((int)(time / 60 / 60) + 1) + "小时";
                }
            }
        }
    }

    public void RetryBtn_OnClick() {
        LoadPanl.SetActive(true);
        // The restart runs 3 s later through Invoke, which looks the method up by name, so
        // renaming _RetryBtn_OnClick stops it silently.
        Invoke("_RetryBtn_OnClick",3f);
    }

    private void _RetryBtn_OnClick(){
       MenuManager.Instance.RestartGame();
        // Applies only from play 3 on, with no purchase made. ShownHTTP is set once, after 10 HTTP
        // plays, in non-Amazon builds.
        if (SaveData.TotalPlays >= 3 && GameData.MadeAnIAP == false) {
            if (SaveData.HTTPTotalPlays >= 10 && SaveData.ShownHTTP == false) {
                if (GameData.CompileForAmazon == false) {
                    SaveData.ShownHTTP = true;
                }
            }
            // The Amazon interstitial needs TotalPlays − 1 to be even and not 2 mod 6. Play 3
            // gives 2 (skipped), play 5 gives 4 (shown), play 7 gives 0 (shown), play 9 gives 8 %
            // 6 = 2 (skipped).
            if ((SaveData.TotalPlays - 1) % 2 == 0) {
                if ((SaveData.TotalPlays - 1) % 6 != 2) {
                    if (GameData.CompileForAmazon == true) {
                        AVAdColonyManager.AdColonyAdsInstance.ShowInterstitial();
                    }
                }
            }
        }
    }

    private void OnEnable(){
        // Closes the banner every time the screen is enabled.
        CytarenSdk.Instance.CloseBanner();
    }

    private enum ShareType {
        FACEBOOK,
        TWITTER,
    }
}
