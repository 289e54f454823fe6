/*
 * Keeps the game's achievement definitions in one persistent object: the Instance getter builds
 * it, fills AchievementList from the plugin's GameServices/Achievements array, then restores each
 * entry's saved state with LoadAll. Game code reports progress by AchievementType through
 * AddProgressToAchievements, which unlocks entries through the game-services plugin once they
 * reach their goal. ResetOneRunAchievements clears unfinished per-run entries and SaveAll persists
 * every entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class AVAchievementManager : MonoBehaviour
{
    public static AVAchievementManager m_Instance;

    public List<AVAchievementID> AchievementList = new List<AVAchievementID>();

    public static AVAchievementManager Instance
    {
        get
        { 
            if (m_Instance == null)
            {
                // LoadAchievements must run before LoadAll, since LoadAll only walks entries
                // already in AchievementList; LoadAchievements also writes through m_Instance, so
                // that field has to be set first.
                m_Instance = new GameObject().AddComponent<AVAchievementManager>();
                m_Instance.LoadAchievements();
                m_Instance.gameObject.name = "AVGameServices";

                DontDestroyOnLoad(m_Instance.gameObject);

                m_Instance.LoadAll();
            }
            
            return m_Instance;
        }
    }

    /// <summary>
    /// Loads all achievements from the game plugins
    /// </summary>
    public void LoadAchievements()
    {
        JArray ach = PluginInterface.GetArray("GameServices/Achievements");

        //iterate over array
        foreach(JToken item in ach.Children())
        {
            // Goal, OneRun and Type are parsed below with long.Parse, bool.Parse and Enum.Parse,
            // so a missing or malformed field throws and stops loading the rest of the array.
            string name = (string)item["Name"];
            string description = (string)item["Description"];
            string goal = (string)item["Goal"];
            string androidId = (string)item["AndroidID"];
            string amazonId = (string)item["AmazonID"];
            string iosId = (string)item["iOSID"];
            string onerun = (string)item["OneRun"];
            string type = (string)item["Type"];
            Debug.Log("ach = "+ name);
            //Add a new achievement to the list
            m_Instance.AchievementList.Add(new AVAchievementID()
            {
                Name = name,
                Description = description,
                Goal = long.Parse(goal),
                AndroidID = androidId,
                AmazonID = amazonId,
                iOSID = iosId,
                OneRun = bool.Parse(onerun),
                Type = (AVAchievementID.AchievementType)System.Enum.Parse(typeof(AVAchievementID.AchievementType),type)
            });
        }

        Debug.Log("Achievements = "+ ach);
    }

    /// <summary>
    /// Adds progress to the achievements that have a type equal to the parameter.
    /// </summary>
    /// <param name="type"></param>
    /// <param name="progress"></param>
    public void AddProgressToAchievements(AVAchievementID.AchievementType type,long progress)
    {
		
		foreach (AVAchievementID ach in AchievementList) 
        {
			if (ach.Type == type) 
            {
                string def = "Add Progress to Achievement";
                def += "\nOriginal Progress: " + ach.Progress;
				// Progress keeps accumulating on every matching entry, even one already submitted.
				ach.Progress += progress;
                def += "\nProgress Added: " + progress;
                def += "\nName: " + ach.Name;
                def += "\nProgress: " + ach.Progress;
                def += "\nGoal: " + ach.Goal;
                def += "\nSubmitted: " + ach.Submitted;
                Debug.Log(def);
				// Example: Goal 10 and Progress 8, adding 3 gives 11, so the unlock is sent;
				// Submitted takes the plugin's return value, so a false result makes the next
				// progress call try again.
				if (ach.Progress >= ach.Goal && !ach.Submitted) 
                {
                    Debug.Log("Progress >= goal");
                    //Unlock achievemtn
					ach.Submitted = PluginInterface.GameServicesInstance.UnlockAchievement (ach);
				}
			}
		}
	}

    /// <summary>
    /// Resets all Achievements that have the OneRun boolean set to true.
    /// </summary>
    public void ResetOneRunAchievements()
    {
        foreach(AVAchievementID ach in AchievementList)
        {
            // Only unfinished one-run entries reset: with Goal 5, Progress 3 drops to 0 while
            // Progress 5 stays.
            if (ach.OneRun && ach.m_Progress < ach.Goal)
            {
                ach.Progress = 0;
            }
        }
    }

    public void SaveAll()
    {
        foreach(AVAchievementID ach in AchievementList)
        {
            ach.Save();
        }
    }

    public void LoadAll()
    {
        foreach (AVAchievementID ach in AchievementList)
        {
            ach.Load();
        }
    }
}
