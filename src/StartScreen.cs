/*
 * Prepares the start menu each time it is enabled. It puts the HUD into start mode, decides
 * whether to show the try-character button, the notice badges and the promo button, and may
 * redirect to another screen: a bought-character screen when a companion app is installed, the
 * what's-new popup, or the monthly events page. While the menu is open, MyUpdate keeps the game
 * controller ticking and starts a run on a left or right press, unless the promo overlay is open.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class StartScreen : Menu
{
    public GameController gameController;
    public HUD hud;

    public TryCharacterPanel tryPanel;
    public GameObject tryBtn;
    public Image characterNotice;
    public Image eventNotice;

    public PlayerController knight;
    public PlayerController mimic;
    public PlayerController death;
    public PlayerController skelaton;
    public PlayerController jawz;
    public PlayerController gran;

    public GameObject promoButton;

    [SerializeField]
    private GameObject WhatsNewPopup;

    public GameObject promo;

    public override void MyEnable()
    {
        hud.EnterStartMode();

        tryPanel.gameObject.SetActive(false);

        bool showTryBtn = false;
        int lockedCharacters = 0;

        PlayerController[] characters = gameController.GetCharacterPrefabs();

        // Counting starts at index 1, so the first character prefab is never counted as locked.
        for (int i = 1; i < characters.Length; i++)
        {
            if (SaveData.CharacterUnlocked(characters[i].unlockReferenceName) == false)
            {
                lockedCharacters++;
            }
        }

        // With three or more unlocks and more than five still locked, the button shows on every
        // twelfth play total, for example at 12 or 24 plays, and never during a trial.
        if (GameData.InTrial == false && SaveData.CharactersUnlocked >= 3 && SaveData.TotalPlays % 12 == 0 && lockedCharacters > 5)
        {
            showTryBtn = true;
        }

        // A mode with no best score, whose two characters are both still locked, also brings up
        // the try button.
        if (SaveData.BestMedievalScore == 0
            && SaveData.CharacterUnlocked(knight.unlockReferenceName) == false
            && SaveData.CharacterUnlocked(mimic.unlockReferenceName) == false)
        {
            showTryBtn = true;
        }

        if (SaveData.BestPumpkinScore == 0
            && SaveData.CharacterUnlocked(death.unlockReferenceName) == false
            && SaveData.CharacterUnlocked(skelaton.unlockReferenceName) == false)
        {
            showTryBtn = true;
        }

        tryBtn.SetActive(showTryBtn);

        characterNotice.gameObject.SetActive(MenuManager.Instance.characterSelect.ShowLegendaryNotice());
        // A reward value of zero or more shows the event badge, and a negative value hides it.
        eventNotice.gameObject.SetActive(MenuManager.Instance.monthlyEvent.GetRewardAvailable() >= 0);

        if (GameData.CompileForAmazon)
        {
            promoButton.SetActive(false);
        }
        else
        {
            // The promo button stays visible until jawz's purchase reference counts as unlocked.
            promoButton.SetActive(!SaveData.CharacterUnlocked(jawz.purchaseReferenceName));
        }

        if (!GameData.CompileForAmazon)
        {

            // The checks run in order, so at most one of these three screens opens per enable:
            // jawz first, then gran, then the what's-new popup.
            if (SaveData.CharacterUnlocked(jawz.unlockReferenceName) == false && PluginInterface.NativeInstance.IsAppInstalled("com.torriro.smashymon", "1284844624"))
            {
                MenuManager.Instance.GoToBoughtCharacterScreen(jawz.purchaseReferenceName, true, false);
            }
            else if (SaveData.CharacterUnlocked(gran.unlockReferenceName) == false && PluginInterface.NativeInstance.IsAppInstalled("com.torriro.angrygranupupjump", "1217873616"))
            {
                MenuManager.Instance.GoToBoughtCharacterScreen(gran.purchaseReferenceName, true, false);
            }
            else if (SaveData.ShownWhatsNew() == false)
            {
                WhatsNewPopup.SetActive(true);
            }

        }

        // After at least one play, the events page opens in place of the start menu until it has
        // been seen, and the loading screen is hidden first.
        if (SaveData.TotalPlays > 0 && !SaveData.HasSeenEventsPage)
        {
            MenuManager.Instance.loadingScreen.gameObject.SetActive(false);
            GoToEvents();
        }
    }

    public void PromoPressed()
    {
        if(PluginInterface.NativeInstance.IsAppInstalled("com.torriro.smashymon", "1284844624"))
        {
            MenuManager.Instance.GoToBoughtCharacterScreen(jawz.purchaseReferenceName, true, false);
        }
        else
        {
            promo.SetActive(true);
        }
    }

    public void GoToPromo()
    {
        PluginInterface.NativeInstance.OpenStoreToApp("com.torriro.smashymon");
    }

    public void GoToEvents()
    {
        MenuManager.Instance.ShowMonthlyEventScreen();
    }

    public void SettingsBtn_OnClick()
    {
        // Depending on the current ad SDK type, a different interstitial call runs before the
        // settings screen opens.
        if (CytarenSdk.Instance.CurrentSdkType == AdSdkType.VIVO)
        {
            CytarenSdk.Instance.ShowInterstitial();
        }
        if (CytarenSdk.Instance.CurrentSdkType == AdSdkType.PANGOLIN)
        {
            CytarenSdk.Instance.ShowInterstitialTime();
        }
        MenuManager.Instance.ShowSettingsScreen();
    }

    public void CharacterBtn_OnClick()
    {
        MenuManager.Instance.ShowCharacterSelectScreen();
    }

    public override void MyUpdate()
    {
        gameController.MyUpdate(false);

        if (hud.IsLeftDown() || hud.IsRightDown())
        {
            // Presses are ignored while the promo overlay is open, so tapping inside it does not
            // start a game.
            if(!promo.activeSelf)
            {
                StartGame();
            }
        }
    }

    public void StartGame()
    {
        CytarenSdk.Instance.ShowBannerBottom();
        MenuManager.Instance.StartGame();
        hud.EnterGameMode();
    }

    public void TryBtnPressed()
    {
        tryPanel.gameObject.SetActive(true);
        tryPanel.SetUp(true);

        // The button stays hidden until the next MyEnable works out its visibility again.
        tryBtn.SetActive(false);
    }
}
