/*
 * Hides its object on Awake unless today falls inside a yearly window. The window begins on the
 * day (startDate.x) and month (startDate.y) and lasts duration days. IsOnPeriod is static so other
 * code can run the same test, and DaysRemaining reports how much of the window is left.
 */
using UnityEngine;
using System;

public class DateEnabled : MonoBehaviour {

    public Vector2 startDate;
    public int duration = 1;

	void Awake () {
        if (!IsOnPeriod(startDate, duration))
        {
            gameObject.SetActive(false);
        }
	}
	
	/// <summary>
	/// Both this year's and last year's windows are tested, so a window crossing New Year still
	/// matches. For example, a window starting 30 December with duration 5 matches on 2 January
	/// through last year's start. Both bounds are exclusive. Day and month must form a valid date
	/// in both years, or the DateTime constructor throws.
	/// </summary>
	public static bool IsOnPeriod(Vector2 startDate, int duration)
    {
        DateTime now = DateTime.Now;

        DateTime start = new DateTime(now.Year, (int)startDate.y, (int)startDate.x);
        DateTime startLastYear = new DateTime(now.Year - 1, (int)startDate.y, (int)startDate.x);

        DateTime end = start.AddDays(duration);
        DateTime endLastYear =  startLastYear.AddDays(duration);

        if(now.Ticks > start.Ticks && now.Ticks < end.Ticks)
        {
            //It's on period
            return true;
        }
        else if(now.Ticks > startLastYear.Ticks && now.Ticks < endLastYear.Ticks)
        {
            return true;
        }
        return false;
    }

    public int DaysRemaining()
    {

        if (IsOnPeriod(startDate, duration))
        {

            DateTime now = DateTime.Now;

            DateTime start = new DateTime(now.Year, (int)startDate.y, (int)startDate.x);
            DateTime startLastYear = new DateTime(now.Year - 1, (int)startDate.y, (int)startDate.x);

            // The end defaults to last year's window and is replaced only once now has passed this
            // year's start. For example, on 2 January a window from 30 December of length 5 ends 4
            // January, and the partial days are truncated by the int cast.
            DateTime end = startLastYear.AddDays(duration);


            if (now.Ticks > start.Ticks)
            {
                end = start.AddDays(duration);
                //A period that started last year can still be running early this year, before this year's start date.
            }

            return (int)(end - now).TotalDays;
        }

        return 0;
    }

}
