/*
 * Wraps the AdColony SDK for one interstitial zone (zoneIds[0]) and one rewarded zone
 * (zoneIds[1]). Create configures the SDK with the consent state from AVConsentForm, hooks SDK
 * events so a fresh ad is requested whenever one opens or expires, and keeps the latest loaded ad
 * per zone. Callers check VideoAvailable, call ShowRewardedVideo, and hear back through
 * OnVideoWatched.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

using AdColony;

public class AVAdColonyManager : MonoBehaviour
{
    private bool created;
    private static AVAdColonyManager adColonyAdsInstance;
    public Action<string> OnVideoWatched;
    private AdColony.InterstitialAd interstitial;
    private AdColony.InterstitialAd rewardedVideo;

    public string[] zoneIds = new []{"YOUR_ADCOLONY_INTERSTITIAL_ZONE_ID", "YOUR_ADCOLONY_REWARDED_ZONE_ID"};
    private string m_lastZone = string.Empty;
    public static AVAdColonyManager AdColonyAdsInstance
    {
        get 
        {
            if (adColonyAdsInstance == null)
			{
                adColonyAdsInstance = new GameObject().AddComponent<AVAdColonyManager>();
                
            }
			
			// Naming, DontDestroyOnLoad and Create run on every access; the created flag makes
			// repeat Create calls return at once.
			adColonyAdsInstance.gameObject.name = "AVAdColonyManager";

			DontDestroyOnLoad(adColonyAdsInstance.gameObject);

			adColonyAdsInstance.Create();

			return adColonyAdsInstance;
        }
    }

    void Awake()
    {
        // Awake also fires inside AddComponent in the getter, so Create normally runs here first.
        adColonyAdsInstance = this;
        Create();
    }

    public void Create()
    {
        if (created)
        {
            return;
        }
        
        Configure();

        interstitial = null;

        // Requesting a replacement as soon as an ad opens keeps the next one loading while the
        // current one plays.
        Ads.OnOpened += ad =>
        {
            if (ad.ZoneId == zoneIds[0])
            {
                RequestInterstitial(ad.ZoneId);
            }
            else {
                RequestIntersitialWithOptions(ad.ZoneId);
            }
        };

        // Any ad not from zoneIds[0] is stored as the rewarded video.
        Ads.OnRequestInterstitial += ad =>
        {
            if (ad.ZoneId == zoneIds[0])
            {
                interstitial = ad;
            }
            else {
                rewardedVideo = ad;
            }
        };

        Ads.OnExpiring += ad =>
        {
            if (ad.ZoneId == zoneIds[0])
            {
                RequestInterstitial(ad.ZoneId);
            }
            else {
                RequestIntersitialWithOptions(ad.ZoneId);
            }
        };

        RequestInterstitial(zoneIds[0]);
        RequestIntersitialWithOptions(zoneIds[1]);

        Ads.OnRewardGranted += VideoWatched;

        created = true;
    }

    public void Configure()
    {
		
		AppOptions options = new AppOptions ();
		// GDPR fields are set only when the consent form's location check says EEA or unknown;
		// otherwise the options go out without them.
		if (AVConsentForm.isInEEAOrUnknown)
		{
			options.GdprRequired = true;
			if (AVConsentForm.PersonalisedAdsAllowed)
			{
				//https://github.com/InteractiveAdvertisingBureau/GDPR-Transparency-and-Consent-Framework/blob/master/Consent%20string%20and%20vendor%20list%20formats%20v1.1%20Final.md#--the-consent-string-format
				options.GdprConsentString = "1"; //Yes
			}
			else {
				options.GdprConsentString = "0";//No
			}
		}

		AdColony.Ads.Configure("YOUR_ADCOLONY_APP_ID", options, zoneIds);
    }
    
    private void VideoWatched(string zoneId, bool success, string name, int amount)
    {
        // The zone reported by the SDK is ignored; listeners receive the id last passed to
        // ShowRewardedVideo.
        if (OnVideoWatched != null)
        {
            Debug.Log("VIDEO WATCHEDDDDD 2 "+m_lastZone);
            OnVideoWatched(m_lastZone);
        }
    }

    private void RequestInterstitial(string zone)
    {
        Ads.RequestInterstitialAd(zone, null);
 	}

    private void RequestIntersitialWithOptions(string zone)
    {
        // Rewarded requests turn off the SDK's popups before and after the video.
        AdOptions options = new AdOptions()
	    {
		    ShowPrePopup = false,
		    ShowPostPopup = false
	    };

       Ads.RequestInterstitialAd(zone, options);
    }

    public void ShowInterstitial()
    {
        if (interstitial != null)
        {
            Ads.ShowAd(interstitial);
        }
    }

    public void ShowRewardedVideo(string videoId)
    {
        if (rewardedVideo != null)
        {
            m_lastZone = videoId;
            Ads.ShowAd(rewardedVideo);
        }
    }

    public bool VideoAvailable()
    {
        return !(rewardedVideo == null);
    }
}
