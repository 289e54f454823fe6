// Stand-in for the game services (achievements and leaderboards) behind
// PluginInterface.GameServicesInstance: the leaderboards come from the plugin config, unlocked
// achievements and the best score per board are kept, as the server would, in a file beside the
// PlayerPrefs, and printed on request.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class GameServicesService : PluginInterface.AVGameServicesInterface
{
    public List<AVLeaderboardID> leaderBoardList { get; } = new List<AVLeaderboardID>();
    public List<string> Unlocked = new List<string>();
    public Dictionary<string, long> Scores = new Dictionary<string, long>();

    static string FilePath => Path.Combine(Application.persistentDataPath, "gameservices.json");

    public GameServicesService()
    {
        if (File.Exists(FilePath)) JsonConvert.PopulateObject(File.ReadAllText(FilePath), this);
        foreach (JToken item in PluginInterface.GetArray("GameServices/Leaderboards"))
            leaderBoardList.Add(new AVLeaderboardID
            {
                Name = (string)item["Name"],
                AndroidID = (string)item["AndroidID"],
                AmazonID = (string)item["AmazonID"],
                iOSID = (string)item["iOSID"]
            });
    }

    public bool UnlockAchievement(AVAchievementID ach)
    {
        if (!Unlocked.Contains(ach.Name)) Unlocked.Add(ach.Name);
        Save();
        Console.WriteLine("[game services] achievement unlocked: " + ach.Name);
        return true;
    }

    public void UpdateLeaderboard(AVLeaderboardID board, long score)
    {
        if (!Scores.TryGetValue(board.Name, out long best) || score > best) Scores[board.Name] = score;
        Save();
        Console.WriteLine("[game services] " + board.Name + " score " + score);
    }

    void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(new { Unlocked, Scores }));
    }

    public void ShowAchievements()
    {
        Console.WriteLine("[game services] achievements:");
        foreach (AVAchievementID a in AVAchievementManager.Instance.AchievementList)
            Console.WriteLine("  " + a.Name + " " + a.Progress + "/" + a.Goal + (Unlocked.Contains(a.Name) ? " unlocked" : ""));
    }

    public void ShowLeaderboards()
    {
        Console.WriteLine("[game services] leaderboards:");
        foreach (AVLeaderboardID b in leaderBoardList)
            Console.WriteLine("  " + b.Name + ": " + (Scores.TryGetValue(b.Name, out long s) ? s.ToString() : "-"));
    }
}
