/*
 * A pause menu that toggles the saved mute and quality settings, applies them to the global audio
 * volume, the light and the frame rate, and either resumes the game or returns home. Start applies
 * the saved settings once. Each toggle flips its SaveData flag and then applies it again.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PauseScreen : Menu
{
    public Sprite radiobutton;
    public Sprite radiobuttonPressed;
    public Image muteSprite;
    public AudioListener audioListener;
    public Image qualitySprite;

    public Light gameLight;


    private void Start()
    {
        SetSounds();
        SetQuality();
    }

    public void PrivacyBtn_OnClick()
    {
        Application.OpenURL("http://www.gamestudio.example/privacy.php");
    }

    public void QualityBtn_OnClick()
    {
        SaveData.HighQuality = !SaveData.HighQuality;
        SetQuality();
    }

    public void ResumeBtn_OnClick()
    {
        // Resuming clears this banner flag, while GoHome sets it to true.
        ADS_Center.Instance.EndPauseBannerUp = false;
        MenuManager.Instance.ResumeAniations();
        GameData.IsPaused = false;
        MenuManager.Instance.ResumeGame();
    }

    public void MuteBtn_OnClick()
    {

        SaveData.Muted = !SaveData.Muted;
        SetSounds();
    }

    public override void MyEnable()
    {
        base.MyEnable();
    }


    private void SetSounds()
    {
        if (SaveData.Muted == true)
        {
            // The plain radiobutton sprite marks the muted state. AudioListener.volume is global,
            // so this silences all audio.
            muteSprite.sprite = radiobutton;
            AudioListener.volume = 0;
        }
        else
        {
            muteSprite.sprite = radiobuttonPressed;
            AudioListener.volume = 1;
        }
    }

    private void SetQuality()
    {
        if (SaveData.HighQuality == true)
        {
            // High quality uses hard shadows at 60 fps, and low quality drops shadows at 30 fps.
            gameLight.shadows = LightShadows.Hard;
            Application.targetFrameRate = 60;
            qualitySprite.sprite = radiobutton;
        }
        else
        {
            gameLight.shadows = LightShadows.None;
            qualitySprite.sprite = radiobuttonPressed;
            Application.targetFrameRate = 30;
        }
    }

    public void GoHome()
    {
        ADS_Center.Instance.EndPauseBannerUp = true;
        MenuManager.Instance.PauseHome();
    }
}
