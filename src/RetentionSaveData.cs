/*
 * Keeps retention flags and a gift timer in PlayerPrefs, saving after every write. The wait for
 * the next gift is read from giftTimes using the number of gifts already claimed. That wait is
 * counted from the last claim, in seconds since the Unix epoch. ClaimGift records the claim time
 * and raises the count, which moves the schedule to its next entry.
 */
using UnityEngine;

public class RetentionSaveData : MonoBehaviour 
{

    /// <summary>
    /// Seconds to wait after the previous claim, indexed by gifts claimed, and counts past the end
    /// use the last entry. After two claims, for example, index 2 applies, so the third gift comes
    /// 180 seconds after the second.
    /// </summary>
    static double[] giftTimes = {0, 0, 180, 300 ,1200, 3600, 10800, 21600};

    public static double GetTime()
    {
        // The UtcNow value is measured against the Unix epoch, so the result is a UTC timestamp in
        // seconds.
        return System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
    }

    public static int LastRateAsk
    {
        get
        { return PlayerPrefs.GetInt("LastRateAsk", 0); }
        set
        {
            PlayerPrefs.SetInt("LastRateAsk", value);
            PlayerPrefs.Save();
        }
    }

    public static bool IsGiftReady()
    {
        return GetTimeToNextGift() <= 0;
    }

    public static double GetTimeToNextGift()
    {
        int giftsCollected = PlayerPrefs.GetInt("GiftsCollected", 0);
        // A count of 10, for example, is clamped to index 7, the last entry.
        if(giftsCollected >= (giftTimes.Length - 1))
        {
            giftsCollected = giftTimes.Length - 1;
        }
        
        double timeNow = GetTime();
        double nextGiftTime = (LastGiftTime + giftTimes[giftsCollected]);

        return (nextGiftTime - timeNow);
    }

    public static System.DateTime GetNextGiftTime()
    {
        int giftsCollected = PlayerPrefs.GetInt("GiftsCollected", 0);
        // Clamps only from 8 upward. A count of 7 is already a valid index, so this reaches the
        // same entry as GetTimeToNextGift.
        if(giftsCollected >= (giftTimes.Length))
        {
            giftsCollected = giftTimes.Length - 1;
        }
       
        double t = LastGiftTime + giftTimes[giftsCollected];
        System.DateTime d = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // The UTC timestamp is converted to the device's local time.
        d = d.AddSeconds(t).ToLocalTime();
        return d;
    }

    public static void ClaimGift()
    {
        RecievedFirstGift = true;
        // Stored as a string because PlayerPrefs has no double type, which keeps the full value.
        PlayerPrefs.SetString("LastGiftTime", GetTime() + "");
        PlayerPrefs.SetInt("GiftsCollected", PlayerPrefs.GetInt("GiftsCollected", 0) + 1);
        PlayerPrefs.Save();
    }

    public static double LastGiftTime
    {
        // Before any claim this is 0, and giftTimes[0] is 0, so the first gift is ready at once.
        get
        { return double.Parse(PlayerPrefs.GetString("LastGiftTime", "0")); }
    }

	public static bool FirstRate
	{
		get
		{ return PlayerPrefs.GetInt("FirstRate", 0) == 1; }
		set
		{
			PlayerPrefs.SetInt("FirstRate", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

    public static bool RecievedFreeCharacter
    {
        get
        { return PlayerPrefs.GetInt("RecievedFreeCharacter", 0) == 1; }
        set
        {
            PlayerPrefs.SetInt("RecievedFreeCharacter", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool RecievedFirstGift
    {
        get
        { return PlayerPrefs.GetInt("RecievedFirstGift", 0) == 1; }
        set
        {
            PlayerPrefs.SetInt("RecievedFirstGift", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool HasRated
    {
        get
        { return PlayerPrefs.GetInt("HasRated", 0) == 1; }
        set
        {
            PlayerPrefs.SetInt("HasRated", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
	
}
