/*
 * Holds shared time constants, the localized day, hour, minute and second suffixes, and helpers
 * that split second counts into parts or format them as zero-padded text. Init or
 * OnNotify_ChangeLocalize must run once the text data handler exists, or the suffixes stay null.
 */
using System;
using System.Text;
using System.Collections.Generic;

public static class TimeUtil
{
    public static string Localize_D;
    public static string Localize_H;
    public static string Localize_M;
    public static string Localize_S;

    public static StringBuilder commonSB = new StringBuilder(64);
    public static DateTime UTC = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);


    /// <summary>
    /// Static initializers run in textual order, so Hour_Secs and Day_Secs see the earlier values
    /// and become 3600 and 86400.
    /// </summary>
    public static readonly int Minute_Secs = 60;
    public static readonly int Hour_Secs = Minute_Secs * 60;
    public static readonly int Day_Secs = Hour_Secs * 24;

    public static void Init()
    {
        OnNotify_ChangeLocalize();
    }

    public static void OnNotify_ChangeLocalize()
    {
        // Without a text handler the suffixes keep their previous values.
        if (Singleton<GameDataManager>.Instance.textDataHandler == null)
            return;

        Localize_D = Singleton<GameDataManager>.Instance.textDataHandler.GetText(314);
        Localize_H = Singleton<GameDataManager>.Instance.textDataHandler.GetText(315);
        Localize_M = Singleton<GameDataManager>.Instance.textDataHandler.GetText(316);
        Localize_S = Singleton<GameDataManager>.Instance.textDataHandler.GetText(317);
    }

    public static string CalcRemainTimeHM(int remainTimeSec)
    {
        int remainTime = remainTimeSec;

        // Leftover seconds are dropped: 3725 gives h 1, m 2 and "01:02".
        int h = remainTime / Hour_Secs;
        remainTime -= (h * Hour_Secs);
        int m = remainTime / Minute_Secs;
        remainTime -= (m * Minute_Secs);

        commonSB.Remove(0, commonSB.Length);
        commonSB.AppendFormat("{0:00}:{1:00}", h, m);
        return commonSB.ToString();
    }

    public static string CalcRemainTime(int remainTimeSec)
    {
        // Minutes are not wrapped into hours, so 3725 gives "62:05".
        int m = remainTimeSec / 60;
        int s = remainTimeSec % 60;

        commonSB.Remove(0, commonSB.Length);
        commonSB.AppendFormat("{0:00}:{1:00}", m, s);
        return commonSB.ToString();
    }

    public static long UTC_NowToTotalDays()
    {
        // Treats the local time's ticks as a span from DateTime's tick origin and truncates its
        // total days to a whole number.
        return (long)TimeSpan.FromTicks(DateTime.UtcNow.ToLocalTime().Ticks).TotalDays;
    }

    public static void CalcRemainTime(long remainTimeSec, out int day, out int hour, out int min, out int sec)
    {
        day = (int)(remainTimeSec / Day_Secs);
        // Each part first takes the remainder of the next larger unit, so 90061 gives 1, 1, 1 and
        // 1.
        hour = (int)(remainTimeSec % Day_Secs / Hour_Secs);
        min = (int)(remainTimeSec % Hour_Secs / Minute_Secs);
        sec = (int)(remainTimeSec % Minute_Secs);
    }

    public static double SubtractNowSec(DateTime expireTime, bool minusToZero = true)
    {
        // The difference is taken against local DateTime.Now, so expireTime is compared as local
        // time.
        if (minusToZero)
            return ProjectA.Util.MinusToZero(expireTime.Subtract(DateTime.Now).TotalSeconds);
        else
            return expireTime.Subtract(DateTime.Now).TotalSeconds;
    }
}
