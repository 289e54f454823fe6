/*
 * Holds the game's product list, the plugin config name and one service object per native service:
 * device, store, video ads, game services and house ads. Each accessor creates its service the
 * first time it is read and returns that same object afterwards, so no setup call is needed first.
 * GetArray reads the JSON config resource and walks down it by a slash-separated path.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The game's side of the native plugins: the product list, the plugin config and one accessor
/// per service (device, store, video ads, game services, house ads).
/// </summary>
public class PluginInterface
{
    [Serializable]
    public class AVIAP
    {
        public string name;
        public string androidSKU;
        public string iOSSKU;
        public string amazonSKU;
        public string amazonUGSKU;
        public string displayName;
        public bool consumable;
        public string price;
        public Action onPurchase;
    }

    public interface AVNativeInterface
    {
        bool IsAppInstalled(string androidPackage, string iosAppId);
        void CancelNotifications();
        void OpenStoreToApp(string appId);
        void OpenStoreToRate();
        void RequestNotificationPermission();
        void SetNotification(int id, DateTime time, string title, string message);
    }

    public interface AVBillingInterface
    {
        void Create();
        void RequestPurchase(AVIAP iap);
        void RestorePurchases();
    }

    public interface AVUnityAdsInterface
    {
        Action OnVideoShown { get; set; }
        Action OnVideoDismissed { get; set; }
        Action<string> OnVideoWatched { get; set; }
        bool VideoAvailable(string videoId, string placement);
        void ShowVideo(string videoId, string placement);
    }

    public interface AVGameServicesInterface
    {
        List<AVLeaderboardID> leaderBoardList { get; }
        bool UnlockAchievement(AVAchievementID ach);
        void ShowAchievements();
        void ShowLeaderboards();
        void UpdateLeaderboard(AVLeaderboardID board, long score);
    }

    public interface AVHouseAdsInterface
    {
        AVHouseAd GetAdFromSlot(string slotId);
        void GetXMLFromServer(bool b);
    }

    /// <summary>
    /// This is a Resources path without an extension, so the config must be a TextAsset inside a
    /// Resources folder.
    /// </summary>
    public const string ConfigFile = "AVPluginConfig";

    public static List<AVIAP> products = new List<AVIAP>();

    private static AVNativeInterface m_Native;
    private static AVBillingInterface m_Billing;
    private static AVUnityAdsInterface m_UnityAds;
    private static AVGameServicesInterface m_GameServices;
    private static AVHouseAdsInterface m_HouseAds;

    public static AVNativeInterface NativeInstance
    {
        // ?? builds the service only while the field is null, and the assignment stores it for
        // later reads.
        get { return m_Native ?? (m_Native = new DeviceService()); }
    }

    public static AVBillingInterface BillingInstance
    {
        get { return m_Billing ?? (m_Billing = new StoreService()); }
    }

    public static AVUnityAdsInterface UnityAdsInstance
    {
        get { return m_UnityAds ?? (m_UnityAds = new VideoAdService()); }
    }

    public static AVGameServicesInterface GameServicesInstance
    {
        get { return m_GameServices ?? (m_GameServices = new GameServicesService()); }
    }

    public static AVHouseAdsInterface HouseAdInstance
    {
        get { return m_HouseAds ?? (m_HouseAds = new HouseAdService()); }
    }

    public static string GetPackageName()
    {
        // This is the running app's package or bundle identifier.
        return Application.identifier;
    }

    /// <summary>
    /// The array at a slash-separated path of the plugin config, e.g. "GameServices/Achievements".
    /// </summary>
    public static JArray GetArray(string path)
    {
        // The whole config is loaded and parsed again on every call. If the resource is absent,
        // Resources.Load returns null and reading .text throws.
        JToken token = JObject.Parse(Resources.Load<TextAsset>(ConfigFile).text);
        foreach (string part in path.Split('/'))
        {
            // Example: "GameServices/Achievements" reads root["GameServices"] and then
            // ["Achievements"]. If the final key is missing, the result is null. If an earlier key
            // is missing, token becomes null and the next index throws.
            token = token[part];
        }
        return (JArray)token;
    }
}
