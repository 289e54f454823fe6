using UnityEngine;

/// <summary>
/// One achievement of the plugin config, with its progress kept in PlayerPrefs.
/// </summary>
public class AVAchievementID
{
    public enum AchievementType
    {
        GetPoints,
        UnlockCharacters,
        DestroyCars,
        DestroyPoliceCars,
        DestroyTanks,
        DestroyHelicopters
    }

    public string Name;
    public string Description;
    public long Goal;
    public string AndroidID;
    public string AmazonID;
    public string iOSID;
    public bool OneRun;
    public AchievementType Type;
    public long m_Progress;
    public bool m_Submitted;

    /// <summary>
    /// Every change is saved at once.
    /// </summary>
    public long Progress
    {
        get { return m_Progress; }
        set
        {
            m_Progress = value;
            Save();
        }
    }

    /// <summary>
    /// Saved at once too, so an unlocked achievement stays unlocked after a relaunch.
    /// </summary>
    public bool Submitted
    {
        get { return m_Submitted; }
        set
        {
            m_Submitted = value;
            Save();
        }
    }

    public void Save()
    {
        PlayerPrefs.SetString("Achievement" + Name, m_Progress.ToString());
        PlayerPrefs.SetInt("AchievementSubmitted" + Name, m_Submitted ? 1 : 0);
    }

    public void Load()
    {
        long.TryParse(PlayerPrefs.GetString("Achievement" + Name, "0"), out m_Progress);
        m_Submitted = PlayerPrefs.GetInt("AchievementSubmitted" + Name, 0) == 1;
    }
}
