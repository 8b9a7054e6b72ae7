/*
 * Splits a total number of seconds into day, hour, minute and second parts, then formats a chosen
 * subset of those parts as text. Setting calc_sec fills the parts and ToString reads them, so
 * calc_sec must be set before each ToString. The unit suffixes come from TimeUtil's localized
 * strings.
 */
using System.Text;
using System.Collections.Generic;

public static class TimeParser
{
    /// <summary>
    /// Shared buffer, cleared at the start of each ToString call.
    /// </summary>
    public static StringBuilder commonSB = new StringBuilder(64);

    public static long day { get; private set; }
    public static long hours { get; private set; }
    public static long mins { get; private set; }
    public static long secs { get; private set; }
    public static long total_sec { get; private set; }

    private static long tempRemainTime;

    public static long calc_sec
    {
        set
        {
            // Skips the work when the total is unchanged; because total_sec starts at 0, setting 0
            // first leaves every part at its initial zero.
            if (total_sec == value)
                return;

            total_sec = value;

            tempRemainTime = value;

            // Example: 90061 seconds gives 1 day, 1 hour, 1 minute and 1 second.
            day = tempRemainTime / TimeUtil.Day_Secs;
            tempRemainTime -= day * TimeUtil.Day_Secs;

            hours = tempRemainTime / TimeUtil.Hour_Secs;
            tempRemainTime -= hours * TimeUtil.Hour_Secs;

            mins = tempRemainTime / TimeUtil.Minute_Secs;
            tempRemainTime -= mins * TimeUtil.Minute_Secs;

            secs = tempRemainTime;
        }
    }

    public static string ToString(TimeFlag flag)
    {
        commonSB.Remove(0, commonSB.Length);

        bool isChecked = false;

        if (DirtyFlagInt.Has((int)flag, (int)TimeFlag.DAY))
        {
            if (isChecked)
                commonSB.Append(" ");

            // A zero day count is still written when hours is also zero, so a total under one hour
            // with DAY set prints a 0 day part.
            if (day > 0 || hours == 0)
            {
                commonSB.AppendFormat("{0}{1}", day, TimeUtil.Localize_D);
                isChecked = true;
            }
        }

        if (DirtyFlagInt.Has((int)flag, (int)TimeFlag.HOUR))
        {
            if (isChecked)
                commonSB.Append(" ");

            if (hours > 0 || mins == 0)
            {
                commonSB.AppendFormat("{0:}{1}", hours, TimeUtil.Localize_H);
                isChecked = true;
            }
        }

        if (DirtyFlagInt.Has((int)flag, (int)TimeFlag.MINUTE))
        {
            if (isChecked)
                commonSB.Append(" ");

            if (mins > 0 || secs == 0)
            {
                // Minutes and seconds are padded to two digits, so 5 becomes 05.
                commonSB.AppendFormat("{0:00}{1}", mins, TimeUtil.Localize_M);
                isChecked = true;
            }
        }

        if (DirtyFlagInt.Has((int)flag, (int)TimeFlag.SECOND))
        {
            if (isChecked)
                commonSB.Append(" ");

            commonSB.AppendFormat("{0:00}{1}", secs, TimeUtil.Localize_S);
        }

        return commonSB.ToString();
    }
}
