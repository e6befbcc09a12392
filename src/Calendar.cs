using System;

/// <summary>
/// Class which simplifies work with current dates.
/// </summary>
public static class Calendar
{
    /// <summary>
    /// The method determines if now Halloween or not.
    /// </summary>
    /// <returns>True if now Halloween.</returns>
    public static bool Halloween()
    {
        // Uses local time, so the result follows the machine's clock and time zone. The window
        // runs from 26 Oct to 1 Nov inclusive.
        DateTime now = DateTime.Now;
        return ((now.Month == 10 && now.Day >= 26) || (now.Month == 11 && now.Day <= 1));
    }

    /// <summary>
    /// The method determines if now Christmas or not.
    /// </summary>
    /// <returns>True if now Christmas.</returns>
    public static bool Christmas()
    {
        // Runs from 21 Dec to 10 Jan inclusive, across the year change.
        DateTime now = DateTime.Now;
        return ((now.Month == 12 && now.Day >= 21) || (now.Month == 1 && now.Day <= 10));
    }

    /// <summary>
    /// Method for determines current holidays.
    /// </summary>
    /// <returns>List of all current holidays.</returns>
    public static Holiday Current()
    {
        // Flags are ORed, so both holidays can be set at once. 0 means none.
        Holiday resultFlag = 0; //none
        if (Halloween() == true)
            resultFlag |= Holiday.Halloween;
        if (Christmas() == true)
            resultFlag |= Holiday.Christmas;

        return resultFlag;
    }
}
