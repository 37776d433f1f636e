/*
 * Converts a DateTime to whole milliseconds since UNIX_EPOCH.
 */
using System;

namespace Sentai
{
    /// <summary>
    /// 時間変換関連ユーティリティ
    /// </summary>
    public class TimeUtility
    {
        public static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// DateTimeをUNIX時間[ミリ秒]に変換
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static long FromDateTime(DateTime dateTime)
        {
            // ToUniversalTime treats Unspecified kind as local time, and the cast drops the
            // fraction toward zero; one second after UNIX_EPOCH gives 1000.
            var ms = (dateTime.ToUniversalTime() - UNIX_EPOCH).TotalMilliseconds;
            return (long)ms;
        }
    }
}
