// Stand-in for the ad layer the game calls (CytarenSdk, AdSdkType, ADS_Center): a rewarded video is
// watched at once and calls back; banners and interstitials are only logged. The ad network comes
// from the setting GAME_AD_SDK (VIVO or PANGOLIN; VIVO when unset).
using System;
using UnityEngine;

public enum AdSdkType { VIVO, PANGOLIN }

public class CytarenSdk
{
    static CytarenSdk instance;
    public static CytarenSdk Instance => instance ?? (instance = new CytarenSdk());

    public AdSdkType CurrentSdkType =>
        Enum.TryParse(Environment.GetEnvironmentVariable("GAME_AD_SDK"), true, out AdSdkType t) ? t : AdSdkType.VIVO;


    public static void PlayVideo(Action onRewarded)
    {
        Console.WriteLine("[ads] rewarded video watched");
        onRewarded?.Invoke();
    }

    public void ShowInterstitial() => Console.WriteLine("[ads] interstitial (" + CurrentSdkType + ")");
    public void ShowInterstitialTime() => Console.WriteLine("[ads] timed interstitial (" + CurrentSdkType + ")");
    public void ShowBannerBottom() { Debug.Log("[ads] banner at the bottom"); }
    public void CloseBanner() { Debug.Log("[ads] banner closed"); }
}

public class ADS_Center
{
    static ADS_Center instance;
    public static ADS_Center Instance => instance ?? (instance = new ADS_Center());
    /// Whether the banner shows over the pause screen's end.
    public bool EndPauseBannerUp;
}
