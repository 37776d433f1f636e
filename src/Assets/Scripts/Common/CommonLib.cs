/*
 * Turns Unix-epoch millisecond timestamps into short elapsed-time or time-left strings, and tests
 * for expiry, always measured against the current UTC clock.
 */
using System;

namespace Sentai
{
    public class CommonLib
    {
        private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        // Unixから経過した時間
        public static string LaterDuration(long msec)
        {
            DateTime dt = DateTime.Now;
            dt = dt.ToUniversalTime();
            TimeSpan span = dt - UNIX_EPOCH;
            // The result is positive when msec is in the past. A future msec gives a negative
            // value, which TimeConvert reports with the expired label.
            long ret = (long)span.TotalMilliseconds - msec;
            return TimeConvert(ret);
        }
        // Unixから〜までの期限
        public static string LimitDuration(long msec)
        {
            DateTime dt = DateTime.Now;
            dt = dt.ToUniversalTime();
            TimeSpan span = dt - UNIX_EPOCH;
            long ret = msec - (long)span.TotalMilliseconds;
            return TimeConvert(ret);
        }

        private static string TimeConvert(long time)
        {
            // Only the largest whole unit is shown, and the rest is dropped. For example,
            // 90,000,000 ms is 25 hours and gives 1 day, 3,599,999 ms gives 59 minutes, and any
            // negative value gives the expired label.
            if (time >= 0)
            {
                long hour = time / (1000 * 60 * 60);
                long min = (time - hour * 1000 * 60 * 60) / (1000 * 60);
                long sec = (time - hour * 1000 * 60 * 60 - min * 1000 * 60) / (1000);
                if (hour / 24 > 0)
                {
                    return hour / 24 + "日";
                }
                else if (hour > 0)
                {
                    return hour + "時間";
                }
                else if (min > 0)
                {
                    return min + "分";
                }
                else
                {
                    return sec + "秒";
                }
            }
            else
            {
                return "期限切れ";
            }
        }

        // Unixから… 期限
        public static bool IsLimitOver(long msec)
        {
            DateTime dt = DateTime.Now;
            dt = dt.ToUniversalTime();
            TimeSpan span = dt - UNIX_EPOCH;
            long ret = msec - (long)span.TotalMilliseconds;
            long hour = ret / (1000 * 60 * 60);
            long min = (ret - hour * 1000 * 60 * 60) / (1000 * 60);
            long sec = (ret - hour * 1000 * 60 * 60 - min * 1000 * 60) / (1000);
            // If less than a second is left, for example ret = 500, every part is 0 and the limit
            // counts as over. A negative ret makes no part positive, so it counts as over too.
            if (hour > 0 || min > 0 || sec > 0)    return false;

            return true;
        }
    }
}
