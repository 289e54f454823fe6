/*
 * Drives the settings menu. On Start and on each MyEnable it reads the sound and quality flags
 * from SaveData and applies them to global volume, shadows, frame rate and radio sprites. Each
 * toggle handler flips the stored flag first and then reapplies it, so the screen follows storage.
 * The other buttons hand off to consent, billing, notification and menu navigation singletons.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingsScreen : Menu
{
	#region Unity Functions
		
	/// Use this for initialization
	protected void Start () 
	{
		SetSounds();
        SetQuality();
        notificationBtn.SetActive(false);
        SetLeftHand();

        version.text = Application.version;
    }
    #endregion
    
    #region On Click Functions
	
	public void ResetTutorial_OnClick()
	{
        // Clears four tutorial flags; TurnTutorial and RampageJuiceTutorial are left as they are.
        SaveData.DestroyBuildingTutorial = false;
        SaveData.DestroyBuildingTutorial2 = false;
        SaveData.RampageTutorial = false;
        SaveData.RearDamageTutorial = false;
    }

    public void UpdateConsent_OnClick()
    {
        // The consent form is shown only when AVConsentForm.isInEEAOrUnknown is true; otherwise
        // the click does nothing.
        if (AVConsentForm.isInEEAOrUnknown)
        {
            Singleton<AVConsentForm>.Instance.Show();
        }
    }

    public void PrivacyPolicy_OnClick()
    {
        Application.OpenURL("http://www.studio.example/privacy.php");
	}

    public void LeftHandModeBtn_OnClick()
    {
        SaveData.LeftHand = !SaveData.LeftHand;
        SetLeftHand();
    }

    void SetLeftHand()
    {
        if (SaveData.LeftHand)
        {
            leftHandModeSprite.sprite = radiobuttonPress;
        }
        else
        {
            leftHandModeSprite.sprite = radiobutton;
        }
    }
	
    public void NotificationBtn_OnClick()
    {
        PluginInterface.NativeInstance.RequestNotificationPermission();
    }

    public override void MyEnable()
    {
        base.MyEnable();
        // Left-hand mode is applied only in Start and in its own button handler, while sound and
        // quality are reapplied each time the menu is enabled.
        SetSounds();
        SetQuality();
    }

    public void ShowHTTPAd()
    {
        httpHouseAd.SetActive(true);
    }

    private void SetQuality()
    {
        // High quality gives hard shadows and a 60 frame target, low gives no shadows and 30, and
        // the pressed sprite marks the low setting.
        if (SaveData.HighQuality)
        {
            gameLight.shadows = LightShadows.Hard;
            Application.targetFrameRate = 60;
            qualitySprite.sprite = radiobutton;
        }
        else
        {
            gameLight.shadows = LightShadows.None;
            qualitySprite.sprite = radiobuttonPress;
            Application.targetFrameRate = 30;
        }
    }

    public GameObject notificationBtn;
    /// <summary>
    /// Raises the quality button on click event.
    /// </summary>
    public void QualityBtn_OnClick () 
	{
        SaveData.HighQuality = !SaveData.HighQuality;
        SetQuality();
    }
	
	/// <summary>
	/// Raises the restore btn on click event.
	/// </summary>
	public void RestoreBtn_OnClick()
	{        
        PluginInterface.BillingInstance.RestorePurchases();
    }
	
	/// <summary>
	/// Sets the sounds.
	/// </summary>
	
	private void SetSounds()
	{
		Debug.Log ("SET SOUNDS");

        // Muted sets global volume to 0 and unmuted sets it to 1, so the pressed sprite shows
        // while sound is on.
        if (SaveData.Muted)
        {
            muteSprite.sprite = radiobutton;
            AudioListener.volume = 0f;
        }
        else
        {
            muteSprite.sprite = radiobuttonPress;
            AudioListener.volume = 1f;
        }
    }
	
	/// <summary>
	/// Raises the mute btn on click event.
	/// </summary>
	public void MuteBtn_OnClick () 
	{
		SaveData.Muted = !SaveData.Muted;
		SetSounds();
    }

	/// <summary>
	/// Raises the back btn on click event.
	/// </summary>

	public void BackBtn_OnClick()
	{
        MenuManager.Instance.GoToPreviousMenu();
        
    }
	#endregion


    public Sprite radiobutton;
    public Sprite radiobuttonPress;

    public Image muteSprite;
    public Image qualitySprite;
    public Image leftHandModeSprite;

    public AudioListener audioListener;

    public Light gameLight;

    public TextMeshProUGUI version;

    public GameObject httpHouseAd;
}
