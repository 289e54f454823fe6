/// <summary>
/// Extension helpers: an exclusive range test for floats, and short K/M/B number labels (T/Qa/Qi
/// too for longs) rounded to two decimals.
/// </summary>
public static class Utility
{
    /// <summary>
    /// Both bounds are exclusive, so 5f.IsBetween(5f, 10f) is false, and the result is always false
    /// when minValue is not below maxValue.
    /// </summary>
    public static bool IsBetween(this float f, float minValue, float maxValue)
    {
        return (f > minValue && f < maxValue);
    }

    /// <summary>
    /// Picks the largest tier the value reaches, divides and rounds half away from zero to two
    /// places: 1234567 gives 1.23 and then "1.23M", while 999 stays "999". Negative values never
    /// reach a tier and print in full.
    /// </summary>
    public static string ToCompressed(this int i)
    {
        if (i >= 1000000000)
        {
            double d = i / 1000000000f;
            d = System.Math.Round(d, 2, System.MidpointRounding.AwayFromZero);
            // The double is appended with its default ToString, so the decimal separator follows
            // the current culture.
            return d + "B";
        }
        else if (i >= 1000000)
        {
            double d = i / 1000000f;
            d = System.Math.Round(d, 2, System.MidpointRounding.AwayFromZero);
            return d + "M";
        }
        else if (i >= 1000)
        {
            double d = i / 1000f;
            d = System.Math.Round(d, 2, System.MidpointRounding.AwayFromZero);
            return d + "K";
        }
        else
        {
            return i.ToString();
        }
    }

    /// <summary>
    /// Same scheme with three larger tiers; the long is converted to float for the division,
    /// keeping about seven significant digits, enough for two decimals, e.g. 2500000000000 gives
    /// "2.5T".
    /// </summary>
    public static string ToCompressed(this long i)
    {
        if (i >= 1000000000000000000)
        {
            double d = i / 1000000000000000000f;
            d = System.Math.Round(d, 2, System.MidpointRounding.AwayFromZero);
            return d + "Qi";
        }
        else if (i >= 1000000000000000)
        {
            double d = i / 1000000000000000f;
            d = System.Math.Round(d, 2, System.MidpointRounding.AwayFromZero);
            return d + "Qa";
        }
        else if (i >= 1000000000000)
        {
            double d = i / 1000000000000f;
            d = System.Math.Round(d, 2, System.MidpointRounding.AwayFromZero);
            return d + "T";
        }
        else if (i >= 1000000000)
        {
            double d = i / 1000000000f;
            d = System.Math.Round(d, 2, System.MidpointRounding.AwayFromZero);
            return d + "B";
        }
        else if (i >= 1000000)
        {
            double d = i / 1000000f;
            d = System.Math.Round(d, 2, System.MidpointRounding.AwayFromZero);
            return d + "M";
        }
        else if (i >= 1000)
        {
            double d = i / 1000f;
            d = System.Math.Round(d, 2, System.MidpointRounding.AwayFromZero);
            return d + "K";
        }
        else
        {
            return i.ToString();
        }
    }
}
