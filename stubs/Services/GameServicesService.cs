// Stand-in for the game services (achievements and leaderboards) behind
// PluginInterface.GameServicesInstance: the leaderboards come from the plugin config, unlocked
// achievements and the best score per board are kept here and printed on request.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public class GameServicesService : PluginInterface.AVGameServicesInterface
{
    public List<AVLeaderboardID> leaderBoardList { get; } = new List<AVLeaderboardID>();
    public readonly List<string> Unlocked = new List<string>();
    public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

    public GameServicesService()
    {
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
        Console.WriteLine("[game services] achievement unlocked: " + ach.Name);
        return true;
    }

    public void UpdateLeaderboard(AVLeaderboardID board, long score)
    {
        if (!Scores.TryGetValue(board.Name, out long best) || score > best) Scores[board.Name] = score;
        Console.WriteLine("[game services] " + board.Name + " score " + score);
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
