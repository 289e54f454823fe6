/*
 * Runs a timed score event menu with four score milestones, each paying coins, rampage juice,
 * monster eggs or dragon eggs. The event's state lives in SaveData: start dates, active and buffer
 * flags, the score, and four-slot ready and collected arrays. Countdown ticks until the event
 * ends, closes it, may grant a dragon token, and hands off to BufferCountdown, which shows the
 * wait until the next event and wipes the event state when it expires. A new event starts on
 * enable when neither phase is running, or through StartEvent_OnClick. MilestoneCheck and
 * GetRewardAvailable turn the score into claimable milestones, SetCollectionWindow redraws the
 * window from that state, and rewards are paid either at once or through animations whose
 * coroutines are counted in runningRoutines to keep the blocker shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonthlyEvent : Menu
{
    /// <summary>
    /// Values double as indices into rewardSprites, so their order must match that array.
    /// </summary>
    public enum RewardTypes { Coins, RampageJuice, MonsterEgg, DragonEgg }

    /// <summary>
    /// Reward lists and UI for one milestone, set in the Inspector; the alternate list replaces
    /// rewards only when useAlternateRewards is set and hasAlternateRewards is true for that
    /// milestone.
    /// </summary>
    [System.Serializable]
    public class MilestoneRewards
    {
        public Text scoreNeededText;
        public Image completeimage;
        public Image rewardHolderImage;
        public Rewards[] rewards;
        public bool hasAlternateRewards;
        public Rewards[] alternateRewards;
        public GameObject rewardHolder;
        public GameObject altRewardHolder;

        /// <summary>
        /// One reward entry; rewardAmounts is the count paid, and rewardImage is where coin and
        /// juice animations take their start transform.
        /// </summary>
        [System.Serializable]
        public class Rewards
        {
            public RewardTypes rewardType;
            public int rewardAmounts;
            public Text rewardAmountText;
            public Image rewardImage;
        }
    }

    #region SERIALIZED FIELDS
    /// <summary>
    /// Indexed by (int)RewardTypes, so entries run Coins, RampageJuice, MonsterEgg, DragonEgg.
    /// </summary>
    public Sprite[] rewardSprites;

    [SerializeField]
    Text eventScoreText;
    [SerializeField]
    Text timeRemainingNumberText;
    [SerializeField]
    Text timeRemainingTextText;
    [SerializeField]
    Text eventNumberText;
    [SerializeField]
    Text scoreRequiredText;
    [SerializeField]
    Text noRewardText;
    [SerializeField]
    Text prizesText;
    [SerializeField]
    Text eventEndedText;
    [SerializeField]
    Text dragonEggBuyText;
    [SerializeField]
    Text nextMilestoneText;
    [SerializeField]
    Image ScoreBarFill;
    [SerializeField]
    Image coinImage;
    [SerializeField]
    Image juiceImage;

    [SerializeField]
    Sprite rewardHolderGreen;
    [SerializeField]
    Sprite rewardHolderRed;
    [SerializeField]
    Button startEventButton;
    [SerializeField]
    Button collectRewardButton;
    [SerializeField]
    Button unlockDragonButton;
    [SerializeField]
    Button collectUnclaimedRewardButton;

    /// <summary>
    /// Read at the same random index as dragonControllers in PurchaseDragonEgg_OnClick, so the two
    /// arrays must line up entry for entry.
    /// </summary>
    public string[] dragonUnlockRefNames;
    [SerializeField]
    PlayerController[] dragonControllers;

    [SerializeField]
    GameObject bufferPanel;
    [SerializeField]
    GameObject dragonEggWindow;
    [SerializeField]
    GameObject bufferDragonUnlockHolder;
    [SerializeField]
    GameObject coinDestination;
    [SerializeField]
    GameObject blocker;
    [SerializeField]
    GameObject[] bufferDisableItems;

    [Header("__________ Milestone Rewards __________")]
    [SerializeField]
    MilestoneRewards milestone0;
    [SerializeField]
    MilestoneRewards milestone1;
    [SerializeField]
    MilestoneRewards milestone2;
    [SerializeField]
    MilestoneRewards milestone3;
    #endregion

    /// <summary>
    /// Score thresholds for milestones 0 to 3, read by index alongside the four-slot saved arrays;
    /// the last value is the score that fills the bar.
    /// </summary>
    long[] EventScoreMilestones = new long[] { 50000000, 200000000, 500000000, 1000000000 };
    /// <summary>
    /// Rebuilt from milestone0 to milestone3 on each start and enable, and cleared first so it
    /// never grows past four entries.
    /// </summary>
    List<MilestoneRewards> milestones = new List<MilestoneRewards>();
    /// <summary>
    /// Used only as a counter of running animation coroutines; the stored values are never read.
    /// </summary>
    List<bool> runningRoutines = new List<bool>();

    /// <summary>
    /// Set in MyEnable when every dragon is unlocked, switching milestones that have alternates
    /// over to them.
    /// </summary>
    bool useAlternateRewards;

    bool hasAlreadyCheated;
    DateTime startDate;
    DateTime endDate;
    DateTime bufferStartDate;
    DateTime bufferEndDate;
    /// <summary>
    /// Handle to the buffer coroutine; a non-null value tells Countdown's end step that a buffer
    /// has already been started.
    /// </summary>
    IEnumerator startBuffer;

    public override void MyStart()
    {
        base.MyStart();

        // Recounts unlocked dragons from scratch on each start rather than keeping the saved
        // count.
        SaveData.DragonsUnlocked = 0;
        foreach (string cn in dragonUnlockRefNames)
        {
            if (SaveData.CharacterUnlocked(cn))
                SaveData.DragonsUnlocked++;
        }

        milestones.Clear();
        milestones.Add(milestone0);
        milestones.Add(milestone1);
        milestones.Add(milestone2);
        milestones.Add(milestone3);

        startDate = SaveData.MonthlyEventStartDate;
        // End dates come from saved start dates plus lengths in hours, so a restart resumes the
        // same event or buffer.
        endDate = startDate.AddHours(SaveData.MonthlyEventLength);
        bufferStartDate = SaveData.MonthlyEventBufferStartDate;
        bufferEndDate = bufferStartDate.AddHours(SaveData.MonthlyEventBufferLength);

        if (SaveData.AllDragonsUnlocked)
            SaveData.DragonUnlockTokens = 0;

        // If endDate is already past, the loop never runs and the coroutine goes straight to its
        // end-of-event step.
        StartCoroutine(Countdown());
    }

    public override void MyEnable()
    {
        milestones.Clear();
        milestones.Add(milestone0);
        milestones.Add(milestone1);
        milestones.Add(milestone2);
        milestones.Add(milestone3);
        base.MyEnable();

        if (SaveData.AllDragonsUnlocked)
            SaveData.DragonUnlockTokens = 0;

        // All Dragon - Swap rewards for dragon eggs.
        if (SaveData.AllDragonsUnlocked)
            useAlternateRewards = true;
        else
            useAlternateRewards = false;

        // Marks newly reached milestones ready before the window is drawn.
        MilestoneCheck();

        // With no event and no buffer running, a new event starts automatically when the menu is
        // shown.
        if (!SaveData.MonthlyEventActive && !SaveData.MonthlyEventInBuffer)
            StartEvent_OnClick();

        SetCollectionWindow();

        SaveData.HasSeenEventsPage = true;
    }

    #region COUNTDOWN
    IEnumerator Countdown()
    {
        TimeSpan ts = endDate - DateTime.Now;
        while (ts.TotalSeconds > 0)
        {
            // Recomputed each frame from the endDate field, so moving endDate, as
            // CollectReward_OnClick does, ends this loop on the next frame.
            ts = endDate - DateTime.Now;

            #region DAYS::HOURS
            if (ts.TotalSeconds > 0)
            {
                // Shows the largest nonzero unit plus one: 2 days 5 hours gives Days 2, shown as
                // "03"; 0 days 3 hours 20 minutes gives "04" on the hour label; "##00" pads to two
                // digits.
                if (ts.Days > 0)
                {
                    timeRemainingNumberText.text = (ts.Days + 1).ToString("##00");
                    timeRemainingTextText.text = "剩余天数";
                }
                else if (ts.Hours > 0)
                {
                    timeRemainingNumberText.text = (ts.Hours + 1).ToString("##00");
                    timeRemainingTextText.text = "剩余小时";
                }
                else if (ts.Minutes > 0)
                {
                    timeRemainingNumberText.text = (ts.Minutes + 1).ToString("##00");
                    timeRemainingTextText.text = "剩余分钟";
                }
                else
                {
                    timeRemainingNumberText.text = (ts.Seconds + 1).ToString("##00");
                    timeRemainingTextText.text = "剩余秒数";
                }
            }
            #endregion            

            yield return null;
        }

        // The display falls back to a fixed 30 on the day label once the countdown is over.
        timeRemainingNumberText.text = "30";
        timeRemainingTextText.text = "剩余天数";

        // Runs only while the event is still flagged active: it clears both flags, adds a token
        // only if a random pick finds a locked dragon, and clears startBuffer so the buffer step
        // below can run.
        if (SaveData.MonthlyEventActive)
        {
            SaveData.MonthlyEventActive = false;
            SaveData.MonthlyEventInBuffer = false;
            int rand = -1;
            CheckDragonsUnlocked(ref rand, delegate
            {
                SaveData.DragonUnlockTokens++;
            });
            startBuffer = null;
        }
        // A buffer starts when one is already saved as running, or when the saved buffer start
        // still holds the pre-2000 placeholder that BufferCountdown writes on completion.
        if (startBuffer == null && (SaveData.MonthlyEventInBuffer || SaveData.MonthlyEventBufferStartDate.Year < 2000))
        {
            if (!SaveData.MonthlyEventInBuffer)
            {
                // A fresh buffer is dated from the event's end rather than from now, so time spent
                // away still counts against it.
                SaveData.MonthlyEventBufferStartDate = endDate;
                bufferStartDate = SaveData.MonthlyEventBufferStartDate;
                bufferEndDate = bufferStartDate.AddHours(SaveData.MonthlyEventBufferLength);
                SaveData.MonthlyEventInBuffer = true;
            }

            startBuffer = BufferCountdown();
            StartCoroutine(startBuffer);
        }
    }
    IEnumerator BufferCountdown()
    {
        TimeSpan ts = bufferEndDate - DateTime.Now;
        while (ts.TotalSeconds > 0)
        {
            ts = bufferEndDate - DateTime.Now;
            if (ts.TotalSeconds > 0)
            {
                bufferPanel.SetActive(true);
                // Each frame the unclaimed-reward button shows when a milestone is ready but
                // uncollected, and the dragon unlock holder shows only when that button is hidden
                // and a token is held.
                collectUnclaimedRewardButton.gameObject.SetActive(GetRewardAvailable() >= 0 ? true : false);
                bufferDragonUnlockHolder.SetActive(!collectUnclaimedRewardButton.gameObject.activeInHierarchy && SaveData.DragonUnlockTokens > 0 ? true : false);
                foreach (GameObject obj in bufferDisableItems)
                { obj.SetActive(false); }

                // Remaining buffer time as days:hours:minutes:seconds, each padded to two digits.
                eventEndedText.text = string.Format("活动已经结束!\n下次活动降开始于:\n{0}:{1}:{2}:{3}", ts.Days.ToString("##00"), ts.Hours.ToString("##00"), ts.Minutes.ToString("##00"), ts.Seconds.ToString("##00"));
            }
            yield return null;
        }

        // Score and milestone flags are wiped only if the buffer is still flagged as running.
        if (SaveData.MonthlyEventInBuffer)
            ResetEvent();
        SaveData.MonthlyEventInBuffer = false;
        bufferPanel.SetActive(false);
        foreach (GameObject obj in bufferDisableItems)
        { obj.SetActive(true); }
        // Year 1806 is below 2000, which Countdown reads as no buffer recorded, so the next event
        // end starts a fresh buffer.
        SaveData.MonthlyEventBufferStartDate = new DateTime(1806, 6, 6);

        SetCollectionWindow();
    }
    #endregion

    void Update()
    {
        // The blocker stays active while the panel is shown and any animation coroutine is counted
        // in runningRoutines.
        if (Panel.activeInHierarchy && RunningRoutine())
            blocker.SetActive(true);
        else
            blocker.SetActive(false);
    }

    void ResetEvent()
    {
        SaveData.MonthlyEventScore = 0;
        // Fresh four-slot arrays, all false, one slot per milestone.
        SaveData.MonthlyEventRewardsReadyToCollect = new bool[4];
        SaveData.MonthlyEventRewardsCollected = new bool[4];
    }

    public void BrarerixsCheatButton_OnClick()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.uiClick, false, 1f);
        // Adds 10,000,000 to the event score per click and redraws; milestones become ready the
        // next time MilestoneCheck runs.
        SaveData.MonthlyEventScore += 10000000;
        SetCollectionWindow();
    }

    public void Close_OnClick()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.uiClick, false, 1f);
        MenuManager.Instance.GoToPreviousMenu();
    }

    public void OpenDragonEggWindow_OnClick()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.uiClick, false, 1f);
        dragonEggWindow.SetActive(true);

        // The price always comes from the first controller, whichever dragon is chosen later.
        dragonEggBuyText.text = "一个龙蛋需要 " + dragonControllers[0].IAPDetails.price;
    }

    public void CloseDragonEggWindow_OnClick()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.uiClick, false, 1f);
        dragonEggWindow.SetActive(false);
    }

    public void PurchaseDragonEgg_OnClick()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.uiClick, false, 1f);
        int rand = -1;
        CheckDragonsUnlocked(ref rand, delegate
        {
            // Clearing onPurchase first leaves exactly one handler after repeated clicks; the
            // handler captures rand, so it refers to the dragon picked here.
            dragonControllers[rand].IAPDetails.onPurchase = null;
            dragonControllers[rand].IAPDetails.onPurchase += delegate
            {
                Debug.Log("MonthlyEvent:: Dragon Egg Purchase delegate: " + dragonUnlockRefNames[rand]);
                MenuManager.Instance.ShowBoughtCharacterScreen(dragonUnlockRefNames[rand], true);
                SaveData.DragonUnlockTokens--;
                SaveData.DragonsUnlocked++;
                dragonEggWindow.SetActive(false);
            };

            // The purchase request is sent only when a locked dragon was picked; otherwise the
            // message box below is shown.
            PluginInterface.BillingInstance.RequestPurchase(dragonControllers[rand].IAPDetails);

           
        }, delegate
        {
            AVMsgBox.Show("龙蛋", "将会获得所有龙蛋!");
        });
        
    }

    public void StartEvent_OnClick()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.uiClick, false, 1f);
        // Start the Event
        ResetEvent();

        // Each start bumps the event number and dates the event from now.
        SaveData.MonthlyEventNumber++;
        SaveData.MonthlyEventStartDate = DateTime.Now;
        startDate = SaveData.MonthlyEventStartDate;
        endDate = startDate.AddHours(SaveData.MonthlyEventLength);

        SaveData.MonthlyEventActive = true;
        // Starts a Countdown for the new endDate.
        StartCoroutine(Countdown());

        SetCollectionWindow();
    }

    public void CollectUnclaimedRewards_OnClick()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.uiClick, false, 1f);
        // Pays every claimable milestone at once without animation: each pass credits one
        // milestone, marks it collected and asks again, so the loop ends when GetRewardAvailable
        // returns -1.
        int get = GetRewardAvailable();
        collectUnclaimedRewardButton.gameObject.SetActive(false);
        while (get >= 0)
        {
            List<MilestoneRewards.Rewards> rewards = new List<MilestoneRewards.Rewards>();
            // Alternate rewards apply only when all dragons are unlocked and this milestone has
            // them.
            rewards.AddRange(useAlternateRewards && milestones[get].hasAlternateRewards ? milestones[get].alternateRewards : milestones[get].rewards);
            foreach (MilestoneRewards.Rewards r in rewards)
            {
                switch (r.rewardType)
                {
                    case RewardTypes.Coins:
                        SaveData.Coins += r.rewardAmounts;
                        break;
                    case RewardTypes.RampageJuice:
                        SaveData.RampageJuices += r.rewardAmounts;
                        break;
                    case RewardTypes.MonsterEgg:
                        for (int g = 0; g < r.rewardAmounts; g++)
                            MenuManager.Instance.ShowHatchCharacterScreen(false);
                        break;
                    case RewardTypes.DragonEgg:
                        int rand = -1;
                        // If the random picks find no locked dragon, the egg becomes 2000 coins,
                        // 15 juice and ten monster hatch screens.
                        CheckDragonsUnlocked(ref rand, delegate
                        {
                            MenuManager.Instance.ShowBoughtCharacterScreen(dragonUnlockRefNames[rand], true);
                            SaveData.DragonsUnlocked++;
                        }, delegate
                        {
                            SaveData.Coins += 2000;
                            SaveData.RampageJuices += 15;
                            for (int j = 0; j < 10; j++)
                                MenuManager.Instance.ShowHatchCharacterScreen(false);
                        });
                        break;
                }
            }
            milestones[get].completeimage.gameObject.SetActive(true);
            SaveData.MonthlyEventRewardsReadyToCollect_SET(get, false);
            SaveData.MonthlyEventRewardsCollected_SET(get, true);
            get = GetRewardAvailable();
        }
        // Paid rewards may have added a dragon token to spend, so the unlock holder is reshown
        // from the token count.
        bufferDragonUnlockHolder.SetActive(SaveData.DragonUnlockTokens > 0 ? true : false);
    }

    public void CollectReward_OnClick()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.uiClick, false, 1f);
        // Only the lowest-index claimable milestone is collected per click.
        int get = GetRewardAvailable();
        List<MilestoneRewards.Rewards> rewards = new List<MilestoneRewards.Rewards>();
        rewards.AddRange(useAlternateRewards && milestones[get].hasAlternateRewards ? milestones[get].alternateRewards : milestones[get].rewards);
        // Coins and juice are credited later, as each animated sprite lands, while the milestone
        // is marked collected right away.
        StartCoroutine(Collection(rewards));

        milestones[get].completeimage.gameObject.SetActive(true);
        SaveData.MonthlyEventRewardsReadyToCollect_SET(get, false);
        SaveData.MonthlyEventRewardsCollected_SET(get, true);

        // Claiming the last milestone ends the event early: the placeholder start date moves
        // endDate into the past so the running Countdown exits, and startBuffer is set first so
        // Countdown's end step neither ends the event again nor starts a second buffer.
        if (get == 3)
        {
            startBuffer = BufferCountdown();
            SaveData.MonthlyEventStartDate = new DateTime(1806, 6, 6);
            startDate = SaveData.MonthlyEventStartDate;
            endDate = startDate.AddHours(1);
            SaveData.MonthlyEventActive = false;
            // This buffer is dated from now, not from the event's scheduled end.
            SaveData.MonthlyEventBufferStartDate = DateTime.Now;
            bufferStartDate = SaveData.MonthlyEventBufferStartDate;
            bufferEndDate = bufferStartDate.AddHours(SaveData.MonthlyEventBufferLength);
            SaveData.MonthlyEventInBuffer = true;

            StartCoroutine(startBuffer);
        }

        SetCollectionWindow();
    }

    /// <summary>
    /// Starts one animation per coin or juice reward and yields once; monster and dragon eggs are
    /// paid immediately, as in CollectUnclaimedRewards_OnClick.
    /// </summary>
    IEnumerator Collection(List<MilestoneRewards.Rewards> mr)
    {
        //for animation
        foreach (MilestoneRewards.Rewards r in mr)
        {
            switch (r.rewardType)
            {
                case RewardTypes.Coins:
                    StartCoroutine(SpawnCoin(r.rewardAmounts, r.rewardImage.transform));
                    break;
                case RewardTypes.RampageJuice:
                    StartCoroutine(SpawnJuice(r.rewardAmounts, r.rewardImage.transform));
                    break;
                case RewardTypes.MonsterEgg:
                    for (int x = 0; x < r.rewardAmounts; x++) { MenuManager.Instance.ShowHatchCharacterScreen(false); }
                    break;
                case RewardTypes.DragonEgg:
                    int rand = -1;
                    CheckDragonsUnlocked(ref rand, delegate
                    {
                        MenuManager.Instance.ShowBoughtCharacterScreen(dragonUnlockRefNames[rand], true);
                        SaveData.DragonsUnlocked++;
                    }, delegate
                    {
                        SaveData.Coins += 2000;
                        SaveData.RampageJuices += 15;
                        for (int j = 0; j < 10; j++)
                            MenuManager.Instance.ShowHatchCharacterScreen(false);
                    });
                    break;
            }
        }
        yield return null;
    }

    #region REWARD CHECK & MILESTONE

    /// <summary>
    /// Refreshes the ready flags, then returns the lowest milestone index that is ready but not
    /// collected, or -1 if there is none.
    /// </summary>
    public int GetRewardAvailable()
    {
        MilestoneCheck();
        bool[] ready = SaveData.MonthlyEventRewardsReadyToCollect;
        bool[] collected = SaveData.MonthlyEventRewardsCollected;
        for (int i = 0; i < ready.Length; i++)
        {
            if (ready[i] && !collected[i])
                return i;
        }
        return -1;
    }

    void MilestoneCheck()
    {
        bool[] ready = SaveData.MonthlyEventRewardsReadyToCollect;
        bool[] collected = SaveData.MonthlyEventRewardsCollected;
        // Loops over the saved array's length, which must not exceed the four thresholds.
        for (int i = 0; i < ready.Length; i++)
        {
            // Collected milestones are skipped, and a ready flag once set is never cleared here.
            if (!collected[i])
            {
                if (SaveData.MonthlyEventScore >= EventScoreMilestones[i])
                    SaveData.MonthlyEventRewardsReadyToCollect_SET(i, true);
            }
        }
    }

    /// <summary>
    /// Tries up to 20 random picks among indices 0..3 for a locked dragon; rng holds the pick when
    /// lockedDragonAction runs. If all 20 picks land on unlocked dragons, allUnlockedAction runs
    /// even if one is still locked.
    /// </summary>
    void CheckDragonsUnlocked(ref int rng, Action lockedDragonAction, Action allUnlockedAction = null)
    {
        rng = -1;
        int attempts = 20;
        for (int i = 0; i < attempts; i++)
        {
            // Range with integer bounds excludes the upper bound, so picks are 0 to 3 and only the
            // first four names are checked.
            rng = UnityEngine.Random.Range(0, 4);
            if (!SaveData.CharacterUnlocked(dragonUnlockRefNames[rng]))
            {
                if (lockedDragonAction != null) { lockedDragonAction(); }
                return;
            }
        }

        // If all dragons are unlocked, do something else.
        if (allUnlockedAction != null) { allUnlockedAction(); }
    }

    #endregion

    #region COLLECTION WINDOW
    void SetCollectionWindow()
    {
        eventScoreText.text = Utility.ToCompressed(SaveData.MonthlyEventScore);

        eventNumberText.text = "任务 " + SaveData.MonthlyEventNumber.ToString() + " / 4";

        // The bar fill is the score over the final threshold: 250,000,000 gives 0.25.
        double scoreProgress = (double)SaveData.MonthlyEventScore / EventScoreMilestones[EventScoreMilestones.Length - 1];
        ScoreBarFill.fillAmount = (float)scoreProgress;

        #region MILESTONE SPRITES
        bool[] collected = SaveData.MonthlyEventRewardsCollected;
        bool[] ready = SaveData.MonthlyEventRewardsReadyToCollect;
        long currentScore = 0;
        long scoreTarget = 0;

        for (int i = 0; i < collected.Length; i++)
        {
            milestones[i].completeimage.gameObject.SetActive(collected[i]);
            milestones[i].rewardHolderImage.sprite = collected[i] ? rewardHolderGreen : rewardHolderRed;
        }

        // The next milestone is the first that is neither ready nor collected: at 120,000,000 with
        // milestone 0 ready, 80,000,000 remains toward 200,000,000; if none qualifies, both values
        // stay 0.
        for (int i = 0; i < collected.Length; i++)
        {
            if (!ready[i] && !collected[i])
            {
                currentScore = EventScoreMilestones[i] - SaveData.MonthlyEventScore;
                scoreTarget = EventScoreMilestones[i];
                // The score can already be past a threshold that has not yet been flagged ready,
                // as after the score button, so the remainder is clamped at zero.
                if (currentScore < 0) { currentScore = 0; }
                break;
            }
        }
        #endregion       
        
        for (int i = 0; i < milestones.Count; i++)
        {
            milestones[i].scoreNeededText.text = Utility.ToCompressed(EventScoreMilestones[i]) + " 分数";

            // Holders are toggled only when rewardHolder is set; the main holder then shows
            // whenever the alternate one is not active.
            if (milestones[i].rewardHolder != null)
            {
                milestones[i].altRewardHolder.SetActive(milestones[i].hasAlternateRewards && useAlternateRewards);
                milestones[i].rewardHolder.SetActive(!milestones[i].altRewardHolder.activeInHierarchy);
            }

            if (milestones[i].hasAlternateRewards && useAlternateRewards)
            {
                foreach (MilestoneRewards.Rewards r in milestones[i].alternateRewards)
                {
                    r.rewardImage.sprite = rewardSprites[(int)r.rewardType];
                    // Dragon eggs show a label in place of a count.
                    r.rewardAmountText.text = r.rewardType == RewardTypes.DragonEgg ? "龙蛋" : "x" + Utility.ToCompressed(r.rewardAmounts);
                }
            }
            else
            {
                foreach(MilestoneRewards.Rewards r in milestones[i].rewards)
                {
                    r.rewardImage.sprite = rewardSprites[(int)r.rewardType];
                    r.rewardAmountText.text = r.rewardType == RewardTypes.DragonEgg ? "龙蛋" : "x" + Utility.ToCompressed(r.rewardAmounts);
                }
            }            
        }

        scoreRequiredText.text = Utility.ToCompressed(currentScore);
        nextMilestoneText.text = Utility.ToCompressed(scoreTarget);

        #region BUTTON ACTIVES
        // Everything is hidden first, then exactly one of the collect button with its prize list,
        // the start button or the no-reward text is shown.
        noRewardText  .gameObject.SetActive(false);
        prizesText    .gameObject.SetActive(false);
        startEventButton.gameObject.SetActive(false);
        collectRewardButton.gameObject.SetActive(false);
        unlockDragonButton.gameObject.SetActive(SaveData.DragonUnlockTokens > 0 ? true : false);

        if (GetRewardAvailable() >= 0)
        {
            collectRewardButton.gameObject.SetActive(true);
            prizesText.gameObject.SetActive(true);
            string rewardString = string.Empty;

            if (milestones[GetRewardAvailable()].hasAlternateRewards && useAlternateRewards)
            {
                foreach (MilestoneRewards.Rewards r in milestones[GetRewardAvailable()].alternateRewards)
                    rewardString += r.rewardAmounts.ToString() + "x " + r.rewardType.ToString() + "\n";
            }
            else
            {
                foreach (MilestoneRewards.Rewards r in milestones[GetRewardAvailable()].rewards)
                    rewardString += r.rewardAmounts.ToString() + "x " + r.rewardType.ToString() + "\n";
            }

            prizesText.text = rewardString;
        }
        else if (!SaveData.MonthlyEventActive)
        {            
            // Shown when the event is not active and nothing is left to claim.
            startEventButton.gameObject.SetActive(true);            
        }
        else
        {
            noRewardText.gameObject.SetActive(true);
        }
        #endregion
    }
    #endregion

    #region ANIMATIONS
    IEnumerator SpawnCoin(int coins, Transform spawnPosition)
    {
        // This routine counts itself as running while it spawns, so the blocker stays up between
        // flights.
        RunningRoutine(true);

        // The award is split into 10 coin sprites, e.g. 500 coins gives 10 flights of 50 each; the
        // flights share out any remainder, so 105 coins gives five of 10 and five of 11.
        float numToAward = coins / 10f;
        // Works out to 10 for any nonzero amount; with 0 coins it is 0/0, which is NaN, and no
        // flight runs.
        float iterations = coins / numToAward;
        for (int i = 0; i < iterations; i++)
        {
            Image clone = Instantiate(coinImage, coinImage.transform.parent);
            clone.transform.position = spawnPosition.position;
            // Integer division makes the ten shares add up to exactly coins.
            StartCoroutine(CoinLerp(clone, coins * (i + 1) / 10 - coins * i / 10));
            AudioManager.Instance.PlaySound(AudioManager.Instance.coinSound, false, 1f);
            yield return new WaitForSeconds(0.05f);
        }

        // Drops its own count, then waits until every flight and any other counted animation has
        // finished before saving coins, so the saved total includes all shares.
        RunningRoutine(false);

        while (RunningRoutine())
        { yield return null; }

        SaveData.SaveCoins();
    }

    IEnumerator CoinLerp(Image coin, int increments)
    {
        RunningRoutine(true);
        Vector2 startPos = Vector2.zero;
        // The clone is placed at its parent's local origin, and that point is slerped to
        // coinDestination over 0.3 seconds.
        coin.rectTransform.localPosition = startPos;
        coin.gameObject.SetActive(true);
        Vector3 coinPos = coin.transform.position;
        Vector3 endPos = coinDestination.transform.position;

        float t = 0;
        float timeAllowed = 0.3f;
        while (t < timeAllowed)
        {
            t += Time.deltaTime;
            coin.transform.position = Vector3.Slerp(coinPos, endPos, t / timeAllowed);
            yield return null;
        }

        // Coins are credited only when this flight lands.
        SaveData.Coins += increments;
        coin.gameObject.SetActive(false);
        Destroy(coin.gameObject);
        RunningRoutine(false);
    }

    IEnumerator SpawnJuice(int juices, Transform spawnPosition)
    {
        RunningRoutine(true);
        // One sprite per unit of juice, 0.3 seconds apart, so 15 juice takes about 4.5 seconds to
        // spawn.
        for (int i = 0; i < juices; i++)
        {
            Image clone = Instantiate(juiceImage, juiceImage.transform.parent);
            clone.transform.position = spawnPosition.position;
            StartCoroutine(JuiceLerp(clone));
            AudioManager.Instance.PlaySound(AudioManager.Instance.flap, false, 1f);
            yield return new WaitForSeconds(0.3f); 
        }
        RunningRoutine(false);
    }

    IEnumerator JuiceLerp(Image juice)
    {
        RunningRoutine(true);
        Vector2 startPos = Vector2.zero;
        juice.rectTransform.localPosition = startPos;
        juice.gameObject.SetActive(true);
        Vector3 juicePos = juice.transform.position;
        // Rises 150 units above its start while doubling in size and fading from opaque to clear
        // over 0.5 seconds.
        Vector3 endPos = new Vector3(juicePos.x, juicePos.y + 150, 0);

        float t = 0;
        float timeAllowed = 0.5f;
        while (t < timeAllowed)
        {
            t += Time.deltaTime;
            juice.transform.position = Vector3.Slerp(juicePos, endPos, t / timeAllowed);
            juice.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 2f, t / timeAllowed);
            juice.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, t / timeAllowed));
            yield return null;
        }

        // Each sprite adds one juice when it finishes.
        SaveData.RampageJuices++;
        juice.gameObject.SetActive(false);
        Destroy(juice.gameObject);
        RunningRoutine(false);
    }
    #endregion

    /// <summary>
    /// A counter kept as a list: true adds one entry, false removes one, and the count never goes
    /// below zero.
    /// </summary>
    void RunningRoutine(bool b)
    {
        if (b)
            runningRoutines.Add(true);
        else if (runningRoutines.Count > 0)
            runningRoutines.RemoveAt(0);
    }
    bool RunningRoutine()
    {
        if (runningRoutines.Count > 0)
            return true;
        return false;
    }
}
