/*
 * Keeps player progress, settings, purchases and monthly event state in Unity PlayerPrefs behind
 * static properties, so callers never handle keys. Most properties read or write their key on each
 * access. Coins, rampage juices, game time, the event score and the reward lists cache the stored
 * value in statics loaded on first get, and the tutorial flags are cached only by
 * LoadTutorialValues. Booleans are stored as 1 or 0, dates and the long score as strings, and
 * reward flags as a comma-separated list. Some setters flush with PlayerPrefs.Save at once, others
 * leave that to a later save.
 */
using System.Linq;
using UnityEngine;
using System;

public class SaveData : MonoBehaviour
{
    /// <summary>
    /// A stored 1 reads as true and any other stored int as false, so a 2 written elsewhere reads
    /// false. When the key is missing, the default is turned into 1 or 0 before the comparison, so
    /// the default comes back unchanged.
    /// </summary>
    public static bool GetBool(string key, bool defaultVal = false) => (PlayerPrefs.GetInt(key, defaultVal ? 1 : 0)) == 1;
    /// <summary>
    /// Flushes to disk on every call, unlike the bool properties that call PlayerPrefs.SetInt
    /// directly.
    /// </summary>
    public static void SetBool(string key, bool val) { PlayerPrefs.SetInt(key, val ? 1 : 0); PlayerPrefs.Save(); }


    public static string CurrentCharacter
    {
        get 
        {
            // The fallback id starts with "unlocked", so it passes CharacterUnlocked without any
            // stored purchase key.
            return PlayerPrefs.GetString("CurrentCharacter", "unlockeddefault");
        }
        set
        {
            PlayerPrefs.SetString("CurrentCharacter", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// In-memory coin balance; m_LoadedCoins tells the getter whether the stored value has been
    /// read yet.
    /// </summary>
    static int m_Coins = 0;
    static bool m_LoadedCoins = false;

    /// <summary>
    /// The Coins setter changes only the in-memory value, so a new balance reaches PlayerPrefs only
    /// when this method is called.
    /// </summary>
    public static void SaveCoins()
    {
        PlayerPrefs.SetInt("Coins", m_Coins);
        PlayerPrefs.Save();
    }

    public static int Coins
    {
        get 
        {
            // Reads the stored balance once, on the first get, unless a set came first; after that
            // the static field is what every get returns.
            if (!m_LoadedCoins)
            {
                m_Coins = PlayerPrefs.GetInt("Coins",0);
                m_LoadedCoins = true;
            }

            return m_Coins;
        }
        set 
        {
            m_Coins = value;
            // Marking the cache loaded stops a later get from replacing this value with the older
            // stored one.
            m_LoadedCoins = true;
        }
    }

    static int m_RampageJuices = 0;
    static bool m_LoadedRampageJuices = false;

    public static int RampageJuices
    {
        get
        {
            if (!m_LoadedRampageJuices)
            {
                m_RampageJuices = PlayerPrefs.GetInt("RampageJuices", 0);
                m_LoadedRampageJuices = true;
            }

            return m_RampageJuices;
        }
        set
        {
            // Writes to PlayerPrefs as well as the cache, so this value needs no separate save
            // method. The loaded flag is left as it is, and a first get then reads back the same
            // value that was just written.
            PlayerPrefs.SetInt("RampageJuices", value);
            m_RampageJuices = value;
        }
    }

    public static int TotalPlays
    {
        get 
        {
            return PlayerPrefs.GetInt("TotalPlays", 0);
        }
        set
        {
            PlayerPrefs.SetInt("TotalPlays", value);
        }
    }

    public static int HTTPTotalPlays
    {
        get
        {
            return PlayerPrefs.GetInt("HTTPTotalPlays", 0);
        }
        set
        {
            PlayerPrefs.SetInt("HTTPTotalPlays", value);
        }
    }

    public static bool ShownHTTP
    {
        get { return PlayerPrefs.GetInt("ShownHTTP", 0) == 1; }
        set { PlayerPrefs.SetInt("ShownHTTP", value ? 1 : 0); }
    }

    public static int BestScore
    {
        get
        {
            return PlayerPrefs.GetInt("BestScore", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BestScore", value);
        }
    }

    public static int BestMedievalScore
    {
        get
        {
            return PlayerPrefs.GetInt("BestMedievalScore", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BestMedievalScore", value);
        }
    }

    public static int BestCowScore
    {
        get
        {
            return PlayerPrefs.GetInt("BestCowScore", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BestCowScore", value);
        }
    }

    public static int BestPumpkinScore
    {
        get
        {
            return PlayerPrefs.GetInt("BestPumpkinScore", 0);
        }
        set
        {
            PlayerPrefs.SetInt("BestPumpkinScore", value);
        }
    }

    public static int LastTryPanelPlays
    {
        get
        {
            return PlayerPrefs.GetInt("LastTryPanelPlays", 0);
        }
        set
        {
            PlayerPrefs.SetInt("LastTryPanelPlays", value);
        }
    }

    public static int LastBuyPanelPlays
    {
        get
        {
            return PlayerPrefs.GetInt("LastBuyPanelPlays", 0);
        }
        set
        {
            PlayerPrefs.SetInt("LastBuyPanelPlays", value);
        }
    }

    public static int LastVideoPlayCount
    {
        get
        {
            return PlayerPrefs.GetInt("LastVideoPlayCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("LastVideoPlayCount", value);
        }
    }

    public static float NextVideoTime
    {
        get
        {
            // Stored under the key "lastVideoTime", not the property name. When nothing is stored
            // it returns a large negative value rather than zero.
            return PlayerPrefs.GetFloat("lastVideoTime", -20000f);
        }
        set
        {
            PlayerPrefs.SetFloat("lastVideoTime", value);
        }
    }

    /// <summary>
    /// Cached play time. The setter only updates this copy, and the stored key changes only when
    /// SaveGameTime runs.
    /// </summary>
    static bool loadedGameTime = false;
    static float m_GameTime = 0f;
    public static float GameTime
    {
        get
        {
            if (!loadedGameTime)
            {
                loadedGameTime = true;
                m_GameTime = PlayerPrefs.GetFloat("GameTime", 0f);
            }

            return m_GameTime;
        }
        set
        {
            m_GameTime = value;
            loadedGameTime = true;
        }
    }

    public static float LastTryTime
    {
        get { return PlayerPrefs.GetFloat("LastTryTime", 0f); }
        set { PlayerPrefs.SetFloat("LastTryTime", value); }
    }

    public static float LastBuyTime
    {
        get { return PlayerPrefs.GetFloat("LastBuyTime", 0f); }
        set { PlayerPrefs.SetFloat("LastBuyTime", value); }
    }

    public static void SaveGameTime()
    {
        // Sets the key without calling PlayerPrefs.Save, so it reaches disk at the next Save call
        // or when Unity writes PlayerPrefs on quit.
        PlayerPrefs.SetFloat("GameTime", m_GameTime);
    }

    public static bool HighQuality
    {
        get 
        {
            // Defaults to 1, so high quality reads as on until the player turns it off.
            return PlayerPrefs.GetInt("HighQuality", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("HighQuality", value ? 1 : 0);
        }
    }

    public static bool Rated
    {
        get { return PlayerPrefs.GetInt("Rated", 0) == 1; }
        set { PlayerPrefs.SetInt("Rated", value ? 1 : 0); }
    }

    public static bool LeftHand
    {
        get { return PlayerPrefs.GetInt("LeftHand", 0) == 1; }
        set { PlayerPrefs.SetInt("LeftHand", value ? 1 : 0); }
    }

    public static bool Muted
    {
        get
        {
            return PlayerPrefs.GetInt("Muted", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("Muted", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Cached tutorial flags. They stay false until LoadTutorialValues runs, whatever the stored
    /// keys hold.
    /// </summary>
    static bool m_DestroyBuildingTutorial = false;
    static bool m_TurnTutorial = false;
    static bool m_DestroyBuildingTutorial2 = false;
    static bool m_RampageTutorial = false;
    static bool m_RearDamageTutorial = false;
    static bool m_RampageJuiceTutorial = false;

    /// <summary>
    /// Must run before the tutorial getters are relied on, since those getters return only the
    /// cached fields and never read PlayerPrefs.
    /// </summary>
    public static void LoadTutorialValues()
    {
        m_DestroyBuildingTutorial = PlayerPrefs.GetInt("DestroyBuildingTutorial", 0) == 1;
        m_DestroyBuildingTutorial2 = PlayerPrefs.GetInt("DestroyBuildingTutorial2", 0) == 1;
        m_RampageTutorial = PlayerPrefs.GetInt("RampageTutorial", 0) == 1;
        m_RearDamageTutorial = PlayerPrefs.GetInt("RearDamageTutorial", 0) == 1;
        m_RampageJuiceTutorial = PlayerPrefs.GetInt("RampageJuiceTutorial", 0) == 1;
        m_TurnTutorial = PlayerPrefs.GetInt("TurnTutorial", 0) == 1;
    }

    public static bool DestroyBuildingTutorial
    {
        get
        {
            return m_DestroyBuildingTutorial;
        }
        set
        {
            // Each tutorial setter writes the key and the cache together, so after a set the
            // getter matches storage whether or not LoadTutorialValues has run.
            PlayerPrefs.SetInt("DestroyBuildingTutorial", value ? 1 : 0);
            m_DestroyBuildingTutorial = value;
        }
    }

    public static bool TurnTutorial
    {
        get
        {
            return m_TurnTutorial;
        }
        set
        {
            PlayerPrefs.SetInt("TurnTutorial", value ? 1 : 0);
            m_TurnTutorial = value;
        }
    }

    public static bool DestroyBuildingTutorial2
    {
        get
        {
            return m_DestroyBuildingTutorial2;
        }
        set
        {
            PlayerPrefs.SetInt("DestroyBuildingTutorial2", value ? 1 : 0);
            m_DestroyBuildingTutorial2 = value;
        }
    }

    public static bool RampageTutorial
    {
        get
        {
            return m_RampageTutorial;
        }
        set
        {
            PlayerPrefs.SetInt("RampageTutorial", value ? 1 : 0);
            m_RampageTutorial = value;
        }
    }

    public static bool RearDamageTutorial
    {
        get
        {
            return m_RearDamageTutorial;
        }
        set
        {
            PlayerPrefs.SetInt("RearDamageTutorial", value ? 1 : 0);
            m_RearDamageTutorial = value;
        }
    }

    public static bool RampageJuiceTutorial
    {
        get
        {
            return m_RampageJuiceTutorial;
        }
        set
        {
            PlayerPrefs.SetInt("RampageJuiceTutorial", value ? 1 : 0);
            m_RampageJuiceTutorial = value;
        }
    }

    public static bool CharacterUnlocked(string purchaseId)
    {
        // Ids with the "unlocked" prefix count as owned with no stored key, e.g.
        // "unlockeddefault". Other ids need a stored 1 under "CharacterUnlocked" followed by the
        // id. A null id throws from StartsWith.
        return purchaseId.StartsWith("unlocked") || PlayerPrefs.GetInt("CharacterUnlocked"+purchaseId, 0) == 1;
    }

    public static bool ShownWhatsNew()
    {
        // Returns false only on the first call for each Application.version and marks that version
        // at once, so a second call in the same session returns true. The mark is set without
        // PlayerPrefs.Save.
        if(PlayerPrefs.GetInt("WhatsNew"+Application.version, 0) == 0)
        {
            PlayerPrefs.SetInt("WhatsNew" + Application.version, 1);
            return false;
        }
        return true;
    }

    public const int StarterPackDelaySeconds = 270;

    public static void UnlockCharacter(string purchaseId)
    {
        // The rate flag, the count increment and the achievement progress happen only for a
        // character not yet owned, so unlocking the same id again adds nothing twice. Ids with the
        // "unlocked" prefix never trigger them.
        if (!CharacterUnlocked(purchaseId))
        {
			GameData.ShowRate = true;
			Debug.Log("unlock new character");
			SaveData.CharactersUnlocked++;
			AVAchievementManager.Instance.AddProgressToAchievements(
				AVAchievementID.AchievementType.UnlockCharacters, 1);
        }
        // Written even when the id is already unlocked, which leaves a stored 1 unchanged.
        PlayerPrefs.SetInt("CharacterUnlocked"+purchaseId, 1);
    }

    public static int CharactersUnlocked
    {
        // Starts at 1 when unset, so the first UnlockCharacter of a locked id raises it to 2.
        get { return PlayerPrefs.GetInt("CharactersUnlocked", 1); }
        set { PlayerPrefs.SetInt("CharactersUnlocked", value); }
    }

	public static int GiftCount
	{
		get { return PlayerPrefs.GetInt("GiftsCollected", 0); }
		set { PlayerPrefs.SetInt("GiftsCollected", value); }
	}

    public static int SecondsToShowStarterPack
    {
        get { return PlayerPrefs.GetInt("SecondsToShowStarterPack", 0); }
        set { PlayerPrefs.SetInt("SecondsToShowStarterPack", value); }
    }

    public static TimeSpan StarterPackTimer
    {
        get {
            // Uses local DateTime.Now. With no valid stored date, the fallback start from
            // StarterPackStartDate makes this span very large.
            return DateTime.Now - StarterPackStartDate; }
    }

    public static DateTime StarterPackStartDate
    {
        get
        {
            DateTime result;
            // check if string could be parsed into valid DateTime variable
            if (DateTime.TryParse(PlayerPrefs.GetString("StarterPackStartDate"), out result))
            {
                return result;
            }
            else
            {
                // Fallback for a missing or unparsable key: a fixed date far in the past, so
                // anything measuring time since it sees a long elapsed span.
                return new DateTime(1806, 6, 6);
            }
        }
        set
        {
            // Written with DateTime.ToString and read with TryParse, both in the current culture.
            // Sub-second precision is dropped, and a culture change between save and load can send
            // the read to the fallback.
            PlayerPrefs.SetString("StarterPackStartDate", value.ToString());
            PlayerPrefs.Save();
        }
    }

    // ----------------------------- Monthly Event Details -----------------------------
    public const float MonthlyEventLength = 720f;
    public const float MonthlyEventBufferLength = 72f;

    public static bool HasSeenEventsPage
    {
        get { return GetBool("HasSeenEventsPage"); }
        set { SetBool("HasSeenEventsPage", value); }
    }

    public static DateTime MonthlyEventStartDate
    {
        get
        {
            DateTime result;
            // check if string could be parsed into valid DateTime variable
            if (DateTime.TryParse(PlayerPrefs.GetString("MonthlyEventStartDate"), out result))
            {
                return result;
            }
            else
            {
                return new DateTime(1806, 6, 6);
            }
        }
        set
        {
            // Saved at once, with the same string format and fallback as StarterPackStartDate.
            PlayerPrefs.SetString("MonthlyEventStartDate", value.ToString());
            PlayerPrefs.Save();
        }
    }

    public static DateTime MonthlyEventBufferStartDate
    {
        get
        {
            DateTime result;
            // check if string could be parsed into valid DateTime variable
            if (DateTime.TryParse(PlayerPrefs.GetString("MonthlyEventBufferStartDate"), out result))
            {
                return result;
            }
            else
            {
                return new DateTime(1806, 6, 6);
            }
        }
        set
        {
            PlayerPrefs.SetString("MonthlyEventBufferStartDate", value.ToString());
            PlayerPrefs.Save();
        }
    }

    public static bool MonthlyEventActive
    {
        get { return GetBool("MonthlyEventActive"); }
        set { SetBool("MonthlyEventActive", value); }
    }

    private static bool m_LoadedMonthlyEventScore = false;
    private static long m_MonthlyEventScore;
    public static long MonthlyEventScore
    {
        get {
            if (m_LoadedMonthlyEventScore == false)
            {
                // Kept as a string because PlayerPrefs has no 64-bit integer type. Int64.Parse
                // throws if the stored text is not a valid long.
                m_MonthlyEventScore = Int64.Parse(PlayerPrefs.GetString("MonthlyEventScore", "0"));
                m_LoadedMonthlyEventScore = true;
            }
            return m_MonthlyEventScore;
        }
        set
        {
            PlayerPrefs.SetString("MonthlyEventScore", value.ToString());
            PlayerPrefs.Save();
            // Clears the loaded flag instead of updating the cache, so the next get parses the
            // newly stored string.
            m_LoadedMonthlyEventScore = false;
        }
    }

    public static int MonthlyEventNumber
    {
        get { return PlayerPrefs.GetInt("MonthlyEventNumber", 0); }
        set { PlayerPrefs.SetInt("MonthlyEventNumber", value); PlayerPrefs.Save(); }

    }

    private static bool m_LoadedRewardsReadyToCollect = false;
    private static string m_RewardsReadyToCollect = string.Empty;
    public static bool[] MonthlyEventRewardsReadyToCollect
    {
        get
        {
            if (m_LoadedRewardsReadyToCollect == false)
            {
                // Defaults to four false entries. The cache holds the string, not the parsed
                // array.
                m_RewardsReadyToCollect = PlayerPrefs.GetString("MonthlyEventRewardsReadyToCollect", "false,false,false,false");
                m_LoadedRewardsReadyToCollect = true;
            }
            var values = m_RewardsReadyToCollect.Split(',');
            // Builds a new array on every get, so editing an element of the returned array does
            // not change saved state; use the _SET method or assign a whole array. bool.Parse
            // ignores case, so the "True"/"False" text written by bool.ToString reads back
            // correctly.
            return Array.ConvertAll(values, bool.Parse);
        }
        set
        {
            m_LoadedRewardsReadyToCollect = false;
            // E.g. {true,false,false,false} is stored as "True,False,False,False". The stored
            // length is whatever array the caller passes, and clearing the loaded flag makes the
            // next get reread it.
            PlayerPrefs.SetString("MonthlyEventRewardsReadyToCollect", String.Join(",", value.Select(x => x.ToString()).ToArray()));
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Changes one slot by reading a fresh array, setting index i and storing the whole list again.
    /// An index outside the stored length throws IndexOutOfRangeException.
    /// </summary>
    public static void MonthlyEventRewardsReadyToCollect_SET(int i, bool value)
    {
        bool[] rewards = MonthlyEventRewardsReadyToCollect;
        rewards[i] = value;
        MonthlyEventRewardsReadyToCollect = rewards;
    }

    private static bool m_LoadedRewardsCollected = false;
    private static string m_RewardsCollected = string.Empty;
    public static bool[] MonthlyEventRewardsCollected
    {
        get
        {
            if (m_LoadedRewardsCollected == false)
            {
                // Same string format, default and caching as the ready-to-collect list, under its
                // own key.
                m_RewardsCollected = PlayerPrefs.GetString("MonthlyEventRewardsCollected", "false,false,false,false");
                m_LoadedRewardsCollected = true;
            }
            var values = m_RewardsCollected.Split(',');
            return Array.ConvertAll(values, bool.Parse);
        }
        set
        {
            m_LoadedRewardsCollected = false;
            PlayerPrefs.SetString("MonthlyEventRewardsCollected", String.Join(",", value.Select(x => x.ToString()).ToArray()));
            PlayerPrefs.Save();
        }
    }

    public static void MonthlyEventRewardsCollected_SET(int i, bool value)
    {
        // Same single-slot read-modify-write as MonthlyEventRewardsReadyToCollect_SET, applied to
        // the collected list.
        bool[] rewards = MonthlyEventRewardsCollected;
        rewards[i] = value;
        MonthlyEventRewardsCollected = rewards;
    }

    public static bool MonthlyEventInBuffer
    {
        get { return GetBool("MonthlyEventInBuffer"); }
        set { SetBool("MonthlyEventInBuffer", value); }
    }

    public static int DragonUnlockTokens
    {
        get { return PlayerPrefs.GetInt("DragonUnlockTokens", 0); }
        set { PlayerPrefs.SetInt("DragonUnlockTokens", value); PlayerPrefs.Save(); }
    }

    public static int DragonsUnlocked
    {
        get { return PlayerPrefs.GetInt("DragonsUnlocked", 0); }
        set {
				PlayerPrefs.SetInt("DragonsUnlocked", value);
				PlayerPrefs.Save();
			// Recomputes AllDragonsUnlocked on every set by comparing with the length of the
			// monthly event's dragonUnlockRefNames, so MenuManager.Instance must exist when this
			// runs. E.g. with 5 names, setting 5 marks all unlocked and setting 4 clears the flag.
			if (value == MenuManager.Instance.monthlyEvent.dragonUnlockRefNames.Length)
        {
                AllDragonsUnlocked = true;
        } else {
                AllDragonsUnlocked = false;
        }
        }
    }

    public static bool AllDragonsUnlocked
    {
        get { return GetBool("AllDragonsUnlocked"); }
        // The private setter means only the DragonsUnlocked setter changes this flag.
        private set { SetBool("AllDragonsUnlocked", value); }
    }
}
