/*
 * Drives the game's screen flow by tracking one current Menu. Each Show or GoTo method disables
 * that menu, hides its GameObject when it has no Panel, swaps in the target, shows it and calls
 * MyEnable. The currentMenu setter records the menu being left, which GoToPreviousMenu uses for a
 * single step back. Start sets up plugins, the IAP product list and the screens, and Update then
 * forwards Escape presses and per-frame updates to the current menu. When the app goes to the
 * background it saves coins and schedules local notifications, and on return it cancels them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Advertisements;
public class MenuManager : MonoBehaviour 
{
	/// <summary>
	/// Menu shown now; it is read and written through currentMenu so that previousMenu stays in
	/// step.
	/// </summary>
	private Menu m_CurrentMenu = null;
	/// <summary>
	/// Holds only one step of history: each assignment to currentMenu overwrites it with the menu
	/// being left.
	/// </summary>
	private Menu previousMenu = null;
	
    /// <summary>
    /// Queued screen openers; only an entry added to an empty list is invoked at once, and later
    /// entries stay in the list.
    /// </summary>
    public List<Action> GiftBoxMenuList = new List<Action>();
    
    public List<Action> HatchCharacterMenuList = new List<Action>();

    public GameController gameController = null;
	
	public HUD hud = null;
	public GameOver gameOver = null;
	public StartScreen startScreen = null;
	public KensCharacterSelectScreen characterSelect = null;
	public StarterPackScreen sps = null;
    public MonthlyEvent monthlyEvent = null;
    public HatchCharacterPanel hatchCharPanel = null;
    public PortalManager portalManager = null;
    public SettingsScreen settingsScreen = null;
    public BoughtCharacterUnlockScreen boughtCharacterScreen = null;
    public PauseScreen pauseScreen = null;
    public LoadingScreen loadingScreen = null;

	public TextMeshProUGUI moneyTxt = null;
    
    public GameObject gameRoot = null;

    /// <summary>
    /// Gets invoked every time a player starts a new game
    /// </summary>
    public UnityEvent GameStart = null;

    /// <summary>
    /// Gets invoked every time a player's character dies
    /// </summary>
    public UnityEvent GameOver = null;

    private Action<string, bool> ShowGiftBox;

    private Menu currentMenu
	{
		get
		{
			return m_CurrentMenu;
		}
		set
		{
			// Recording before replacing means two calls to GoToPreviousMenu toggle between the
			// same two menus, e.g. startScreen -> settingsScreen -> back leaves startScreen
			// current with previousMenu = settingsScreen.
			previousMenu = m_CurrentMenu;
			m_CurrentMenu = value;
		}
	}

	/// <summary>
	/// Assigned in Start, so Instance returns null until this component's Start has run.
	/// </summary>
	private static MenuManager m_Instance = null;

    /// <summary>
    /// The HUD is current only from StartGame or ResumeGame until the next menu switch, so it
    /// serves as the in-game test.
    /// </summary>
    internal bool IsInGame()
    {
        return currentMenu == hud;
    }


    private static AVMsgBoxHandler fs;
    private void MuteGame()
    {
        AudioManager.Instance.MuteAllGameSounds();
    }
    private void UnMuteGame()
    {
        AudioManager.Instance.UnMuteAllGameSounds();
    }

    


    void Start()
	{
        // Unlocks the character named at index 3 of the monthly event's dragon list on every
        // launch.
        SaveData.UnlockCharacter(monthlyEvent.dragonUnlockRefNames[3]);

        if(!GameData.CompileForAmazon)
        {
            PluginInterface.NativeInstance.CancelNotifications();
        }

        // Runs before BillingInstance.Create below, so billing starts with the product list
        // already built.
        SetUpIAPs();

        if (!GameData.CompileForAmazon)
        {
            PluginInterface.BillingInstance.Create();
            
            if (!GameData.CompileForAmazon)
            {
                // Game audio is muted while an ad video plays and restored when it is dismissed.
                PluginInterface.UnityAdsInstance.OnVideoShown += MuteGame;
                PluginInterface.UnityAdsInstance.OnVideoDismissed += UnMuteGame;
            }
        }


        SaveData.LoadTutorialValues();

        m_Instance = this;
		
		// Set through the property, so previousMenu is null at this point.
		currentMenu = startScreen;
        // MyStart runs on these screens before gameOver and characterSelect are deactivated below.
        gameOver.MyStart();
        characterSelect.MyStart();
        monthlyEvent.MyStart();
        
		
		gameOver.gameObject.SetActive (false);


        startScreen.gameObject.SetActive(true);
        characterSelect.gameObject.SetActive(false);
        // The HUD object stays active behind the start screen even though currentMenu is
        // startScreen.
        hud.gameObject.SetActive(true);
        
        gameController.SetUp(true);

        settingsScreen.gameObject.SetActive(false);
        boughtCharacterScreen.gameObject.SetActive(false);
        pauseScreen.gameObject.SetActive(false);
        loadingScreen.gameObject.SetActive(true);

        currentMenu.MyEnable();

        // Sounds come back three seconds after launch through UnMute.
        StartCoroutine(UnMute());

        // The promo is started only when neither the jawz nor the gran character is unlocked.
        if (!SaveData.CharacterUnlocked(startScreen.jawz.unlockReferenceName) &&
            !SaveData.CharacterUnlocked(startScreen.gran.unlockReferenceName))
        {
            StartCoroutine(ShowPromo());
        }
    }

    /// <summary>
    /// Rebuilds the list from scratch: one AVIAP per character prefab in GetCharacterPrefabs order,
    /// then the starter pack last.
    /// </summary>
    void SetUpIAPs()
    {
        PluginInterface.products = new List<PluginInterface.AVIAP>();
        
        var characters = gameController.GetCharacterPrefabs();
        
        foreach(PlayerController p in characters)
        {
            PluginInterface.products.Add(p.IAPDetails);
        }

        PluginInterface.products.Add(sps.IAPDetails);
    }

    /// <summary>
    /// Waits one second; on non-Amazon builds it then ends without showing anything.
    /// </summary>
    IEnumerator ShowPromo()
    {
        yield return new WaitForSeconds(1f);

        if (GameData.CompileForAmazon)
        {
            AVAdColonyManager.AdColonyAdsInstance.ShowInterstitial();
        }
    }
    IEnumerator UnMute()
    {
        yield return new WaitForSeconds(3f);

        AudioManager.Instance.UnMuteAllGameSounds();
    }

    /// <summary>
    /// Web builds hide the banner during play, pause and character select; other builds hide it
    /// only on character select.
    /// </summary>
    public bool ShowWebBanner()
    {
        if(GameData.IsWebDistro)
        {
            return currentMenu != hud && 
                   currentMenu != pauseScreen &&
                   currentMenu != characterSelect;
        }
        else
        {
            return currentMenu != characterSelect;
        }
    }

    // Pause / Resume Game
    void OnApplicationPause(bool pauseStatus)
    {   if(pauseStatus)
        {
            /*
                Save Data
            */
       
            if(currentMenu != hud)
            {
                // Coins are saved only when the HUD is not current.
                SaveData.SaveCoins();
                Debug.Log("Coins Saved");
            }

            /*
                End Save Data
            */


            /*
                Notifications
            */

            if(SaveData.GiftCount >= 3)
            {
                string contextMessage = "Your Free Gift is ready!";

                // Integer Range(0,3) yields 0, 1 or 2, and 2 keeps the default text, so each of
                // the three messages has equal odds.
                int randInt = UnityEngine.Random.Range(0,3);

                if (randInt == 0)
                {
                    contextMessage = "Come get your Free Gift!";
                }

                else if (randInt == 1)
                {
                    contextMessage = "Open your Free Gift!";
                }
                
                Debug.Log("Notification:: NextGiftTime");

                // ID 0 is the gift reminder, fired at RetentionSaveData.GetNextGiftTime(); IDs 1
                // to 4 below are the other reminders, so each kind replaces only its own slot.
                PluginInterface.NativeInstance.SetNotification(0,
                    RetentionSaveData.GetNextGiftTime(), "Smashy City", contextMessage);
            }


            if(sps.StarterDealActive())
            {
                // Reminder time is 23 hours after the starter pack began.
                DateTime spActiveDate = SaveData.StarterPackStartDate.AddHours(23);

                // Example: a pack started at 01:00 gives 00:00 the next day, which lies inside the
                // wrapping 22:00–08:00 window, so the reminder is moved to 22:00 of the current
                // day instead.
                if(HasFallenInTimespan(spActiveDate.TimeOfDay, new System.TimeSpan(22, 0, 0), new System.TimeSpan(8, 0, 0)))
                {
                    DateTime currentTime = DateTime.Now;

                    // At 22:00 or later no starter-pack reminder is scheduled.
                    if(currentTime.Hour < 22)
                    {
                        DateTime getScheduledTimeExceedingBounds = 
                            new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 22, 0 ,0);

                        Debug.Log("Notification:: StarterPack");

                        PluginInterface.NativeInstance.SetNotification(1, getScheduledTimeExceedingBounds,
                                                                            "Smashy City", "Starter Pack Deal Ends in 1 hour!");
                    }
                }
                else
                {
                    Debug.Log("Notification:: StarterPack");

                    // Outside the night window the reminder fires exactly at start + 23 h.
                    PluginInterface.NativeInstance.SetNotification(2, spActiveDate,
                                                                        "Smashy City", "Starter Pack Deal Ends in 1 hour!");
                }
            }
           
            
            if(SaveData.MonthlyEventActive)
            {
                DateTime eventStart = SaveData.MonthlyEventStartDate;

                // 716 hours is 29 days 20 hours after the event start.
                DateTime endingSoonTime = eventStart.AddHours(716);

                PluginInterface.NativeInstance.SetNotification(3, endingSoonTime, "Smashy City",
                                                                "Monthly Event ending soon!");

                Debug.Log("Notification:: EventEndingSoon");

                // 792 hours is 33 days after the event start.
                DateTime nextEventTime = eventStart.AddHours(792);

                PluginInterface.NativeInstance.SetNotification(4, nextEventTime, "Smashy City",
                                                                "Monthly Event ready to start!");

                Debug.Log("Notification:: NewEventRead");
            }

            /* End Notifications */
        }
        else
        {
            // Returning to the foreground clears all pending reminders; the next pause schedules
            // them again.
            PluginInterface.NativeInstance.CancelNotifications();
        }
    }

    /// <summary>
    /// When start &lt;= end both ends are excluded, e.g. 09:00 is inside 08:00–17:00 but 08:00 is
    /// not; when start &gt; end the range wraps midnight and both ends count, e.g. with 22:00–08:00
    /// both 23:30 and 08:00 are inside while 12:00 is not.
    /// </summary>
    bool HasFallenInTimespan(TimeSpan targetTime, TimeSpan startTime, TimeSpan endTime) 
    {
        if (startTime <= endTime) 
        {
            if (targetTime > startTime && targetTime < endTime) 
            {
                return true;
            }
        } 
        else 
        {
            if (targetTime >= startTime || targetTime <= endTime) 
            {
                return true;
            }
        }

        return false;
    }



    /// <summary>
    /// Swaps back to previousMenu, and the setter then stores the menu just left, so this never
    /// walks further back than one step.
    /// </summary>
    public void GoToPreviousMenu()
		{
			currentMenu.MyDisable();
			
			// Only menus without a Panel have their GameObject toggled; menus with a Panel are not
			// deactivated here.
			if (currentMenu.Panel == null)
			{
				currentMenu.gameObject.SetActive(false);
			}
			
			currentMenu = previousMenu;
			
			if (currentMenu.Panel == null)
			{
				currentMenu.gameObject.SetActive(true);
			}
			
			// The loading screen is shown whenever the start screen becomes current, as in
			// ReturnToTitle and RestartGame.
			if(currentMenu == startScreen)
			{
                if(!loadingScreen.gameObject.activeSelf)
				    loadingScreen.gameObject.SetActive(true);
			}
		}

    private void DisableGame()
    {
        gameController.gameCamera.gameObject.SetActive(false);
    }

    private void EnableGame()
    {
        gameController.gameCamera.gameObject.SetActive(true);
    }

    /// <summary>
    /// Queues the bought-character screen with overrideScreen set, so it can open even over the
    /// start screen; it opens at once only if the queue was empty.
    /// </summary>
    public void ShowBoughtCharacterScreen(string trialCharacter, bool charIsDragon = false)
    {
            GiftBoxMenuList.Add(() => {
            
            GoToBoughtCharacterScreen(trialCharacter, true, charIsDragon);
            
            });
            
            if(GiftBoxMenuList.Count == 1)
            {
                 GiftBoxMenuList[0].Invoke();
            }          
    }

    public void GoToBoughtCharacterScreen(string trialCharacter, bool overrideScreen = false, bool charIsDragon = false)
	{
        // Does nothing while settings, the HUD or this screen itself is current.
        if(currentMenu != settingsScreen && currentMenu != hud && currentMenu != boughtCharacterScreen)
        {

            // On the start screen it opens only when overrideScreen is true.
            if(currentMenu != startScreen || overrideScreen)
            {
                currentMenu.MyDisable();
                EnableGame();
                hud.gameObject.SetActive(false);

                if (currentMenu.Panel == null)
                    currentMenu.gameObject.SetActive(false);

                currentMenu = boughtCharacterScreen;
                boughtCharacterScreen.SetCharacter(trialCharacter, charIsDragon);


                if (currentMenu.Panel == null)
                    currentMenu.gameObject.SetActive(true);

                currentMenu.MyEnable();

                loadingScreen.gameObject.SetActive(false);
            }
        }
	}

    /// <summary>
    /// Same queueing as ShowBoughtCharacterScreen: it runs at once only when it is the sole queued
    /// entry.
    /// </summary>
    public void ShowHatchCharacterScreen(bool fromDeath)
    {
        GiftBoxMenuList.Add(() => {
            
            GoToHatchCharacterScreen(fromDeath);
            
            });

            if (GiftBoxMenuList.Count == 1)
            {
                GiftBoxMenuList[0].Invoke();
            }
    }

    /// <summary>
    /// Opens the hatch panel as an overlay without changing currentMenu, so the menu underneath
    /// stays current for Update and Escape handling.
    /// </summary>
    void GoToHatchCharacterScreen(bool fromDeath)
    {
        hatchCharPanel.gameObject.SetActive(true);
        hatchCharPanel.fromDeath = fromDeath;
        hatchCharPanel.MyEnable();
    }

    public void ShowMonthlyEventScreen()
	{
	    currentMenu.MyDisable();

        if(loadingScreen.gameObject.activeSelf)
            loadingScreen.gameObject.SetActive(false);

		if (currentMenu.Panel == null)
			currentMenu.gameObject.SetActive(false);
		
		currentMenu = monthlyEvent;
		
		if (currentMenu.Panel == null)
			currentMenu.gameObject.SetActive(true);
		
		currentMenu.MyEnable();
	}

	/// <summary>
	/// GameOver listeners run before the HUD is disabled and play time is saved.
	/// </summary>
	public void ShowGameOverMenu()
	{
        if (GameOver != null)
            GameOver.Invoke();

        currentMenu.MyDisable();
        SaveData.SaveGameTime();

		if (currentMenu.Panel == null)
			currentMenu.gameObject.SetActive(false);
		
		currentMenu = gameOver;
		
		if (currentMenu.Panel == null)
			currentMenu.gameObject.SetActive(true);
		
		currentMenu.MyEnable();
	}

	/// <summary>
	/// Turns the game camera back on and hides portals; unlike RestartGame it calls
	/// ChangeCurrentMonster instead of gameController.Restart.
	/// </summary>
	public void ReturnToTitle()
	{
		currentMenu.MyDisable();

		EnableGame();
        portalManager.HidePortals();

        if(!loadingScreen.gameObject.activeSelf)
		    loadingScreen.gameObject.SetActive(true);

		if (currentMenu.Panel == null)
			currentMenu.gameObject.SetActive(false);
		
		currentMenu = startScreen;
		
		if (currentMenu.Panel == null)
			currentMenu.gameObject.SetActive(true);
		
		currentMenu.MyEnable();

		hud.gameObject.SetActive(true);
		gameController.ChangeCurrentMonster();
	}

	/// <summary>
	/// Turns off the game camera and the HUD, and clears GameData.InTrial on every entry.
	/// </summary>
	public void ShowCharacterSelectScreen()
	{
		DisableGame();

        if(loadingScreen.gameObject.activeSelf)
            loadingScreen.gameObject.SetActive(false);
		
	    currentMenu.MyDisable();

        GameData.InTrial = false;

        hud.gameObject.SetActive(false);
        
		if (currentMenu.Panel == null)
			currentMenu.gameObject.SetActive(false);
		
		currentMenu = characterSelect;
		// MyEnable runs here before the GameObject is activated, the reverse of the order the
		// other screens use.
		currentMenu.MyEnable();

		if (currentMenu.Panel == null)
			currentMenu.gameObject.SetActive(true);
	}
    

    void Update()
	{
		// Escape asks before quitting on the start screen, pauses from the HUD and resumes from
		// the pause screen; on other menus it does nothing.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(currentMenu == startScreen)
			{
                AVMsgBox.Show("Quit", "Are You Sure You Want To Quit?", AVMsgBoxType.YES_NO, (AVMsgBoxResponse response) => {

                    if (response == AVMsgBoxResponse.YES)
						Application.Quit();
                });
			}
            else if(currentMenu == hud)
            {
                hud.PauseBtn_OnClick();
            }
            else if(currentMenu == pauseScreen)
            {
                // Clears the pause flag and re-enables all Animators under gameRoot before the HUD
                // becomes current again.
                GameData.IsPaused = false;

                ResumeAniations();

                ResumeGame();
            }
        }

		// Runs after any Escape handling, so a menu switched to above gets its MyUpdate in this
		// same frame.
		currentMenu.MyUpdate();
		
		// Coin text is refreshed every frame, whatever menu is current.
		moneyTxt.text = string.Empty + SaveData.Coins;
    }
    
    public void PauseHome()
    {
        // Animators are re-enabled before RestartGame sends play back to the start screen.
        ResumeAniations();
        RestartGame();
    }

    public void ShowSettingsScreen()
    {
        currentMenu.MyDisable();

        if(loadingScreen.gameObject.activeSelf)
            loadingScreen.gameObject.SetActive(false);

        if (currentMenu.Panel == null)
            currentMenu.gameObject.SetActive(false);

        currentMenu = settingsScreen;

        if (currentMenu.Panel == null)
            currentMenu.gameObject.SetActive(true);

        currentMenu.MyEnable();
    }

	// ButtonListener Methods Below //

	public void RestartGame()
	{
        // Returns to the start screen with the loading screen on and the HUD active;
        // gameController.Restart runs before the start screen's MyEnable.
        currentMenu.MyDisable();
        loadingScreen.gameObject.SetActive(true);

        if (currentMenu.Panel == null)
            currentMenu.gameObject.SetActive(false);

        currentMenu = startScreen;

        if (currentMenu.Panel == null)
            currentMenu.gameObject.SetActive(true);

        hud.gameObject.SetActive(true);

        gameController.Restart();

        currentMenu.MyEnable();
        portalManager.HidePortals();
	}
	
	public void StartGame()
	{
        // Counts the play in both TotalPlays and HTTPTotalPlays, resets one-run achievements and
        // clears IsPaused, then fires GameStart once the HUD is current.
        currentMenu.MyDisable();

        loadingScreen.RemoveText();

        SaveData.TotalPlays++;
        SaveData.HTTPTotalPlays++;

		if (currentMenu.Panel == null)
			currentMenu.gameObject.SetActive(false);

		currentMenu = hud;
		hud.MyEnable();

		if (currentMenu.Panel == null)
			currentMenu.gameObject.SetActive(true);

        AVAchievementManager.Instance.ResetOneRunAchievements();
		
		GameData.IsPaused = false;

        if (GameStart != null)
            GameStart.Invoke();
	}

    public void ResumeGame()
    {
        // Returns to the HUD; unlike StartGame it fires no event and changes no counters.
        currentMenu.MyDisable();

        if (currentMenu.Panel == null)
            currentMenu.gameObject.SetActive(false);

        currentMenu = hud;
        hud.MyEnable();

        if (currentMenu.Panel == null)
            currentMenu.gameObject.SetActive(true);
    }

    
    public void ShowPause()
    {
        // Only swaps menus; IsPaused and the animators are not changed here.
        currentMenu.MyDisable();

        if (currentMenu.Panel == null)
            currentMenu.gameObject.SetActive(false);

        currentMenu = pauseScreen;
        pauseScreen.MyEnable();

        if (currentMenu.Panel == null)
            currentMenu.gameObject.SetActive(true);
    }
	public static MenuManager Instance
	{
		get 
		{
			return m_Instance;
		}
	}

    public bool PlayingGame()
    {
        // Same test as IsInGame.
        return currentMenu == hud;
    }

    public bool IsStartShowing()
    {
        return currentMenu == startScreen;
    }

    public void ResumeAniations()
    {
        // The true argument includes Animators on inactive children, so hidden objects are
        // re-enabled as well.
        Animator[] animators = gameRoot.GetComponentsInChildren<Animator>(true);

        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].enabled = true;
        }
    }

    public void StopAnimations()
    {
        // Disables every Animator under gameRoot, inactive ones included; ResumeAniations undoes
        // it.
        Animator[] animators = gameRoot.GetComponentsInChildren<Animator>(true);

        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].enabled = false;
        }
    }
 }
