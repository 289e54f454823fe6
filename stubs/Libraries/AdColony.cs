// Stand-in for the AdColony ad SDK (used on Amazon builds). A plain ad stand-in: every requested ad
// loads at once, and a shown ad opens and, in a rewarded zone, grants its reward.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdColony
{
    public class AppOptions
    {
        public bool GdprRequired;
        public string GdprConsentString;
    }

    public class AdOptions
    {
        public bool ShowPrePopup;
        public bool ShowPostPopup;
    }

    public class InterstitialAd
    {
        public string ZoneId;
        public bool Expired;
    }

    public static class Ads
    {
        static string[] zones = new string[0];
        static readonly HashSet<string> rewarded = new HashSet<string>();
        public static event Action<InterstitialAd> OnOpened;
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action<InterstitialAd> OnExpiring;
        public static event Action<string, bool, string, int> OnRewardGranted;

        public static void Configure(string appId, AppOptions options, params string[] zoneIds)
        {
            zones = zoneIds ?? new string[0];
            Debug.Log("AdColony configured for " + appId + " with zones " + string.Join(", ", zones) + (options != null && options.GdprRequired ? " (GDPR consent " + options.GdprConsentString + ")" : ""));
        }

        /// A request with options is the rewarded kind; it loads at once.
        public static void RequestInterstitialAd(string zoneId, AdOptions options)
        {
            if (options != null) rewarded.Add(zoneId);
            OnRequestInterstitial?.Invoke(new InterstitialAd { ZoneId = zoneId });
        }

        public static void ShowAd(InterstitialAd ad)
        {
            if (ad == null || ad.Expired) return;
            ad.Expired = true;
            Console.WriteLine("[adcolony] showing ad of zone " + ad.ZoneId);
            OnOpened?.Invoke(ad);
            if (rewarded.Contains(ad.ZoneId)) OnRewardGranted?.Invoke(ad.ZoneId, true, "coins", 1);
        }

        internal static void ClearListeners() { OnOpened = null; OnRequestInterstitial = null; OnExpiring = null; OnRewardGranted = null; }
    }
}
