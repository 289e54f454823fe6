/*
 * Holds a leaderboard's name and its Android, Amazon and iOS identifiers.
 */
using UnityEngine;

public class AVLeaderboardID
{
    public string Name;
    public string AndroidID;
    public string AmazonID;
    public string iOSID;
}
