/*
 * Converts between Unix-second timestamps and DateTime values and formats durations as clock text.
 */
using System;

namespace Galletor.Hunter.Framework.Util
{
    /// <summary>
    /// 时间工具：Unix 时间戳（秒，本地时区）与 DateTime 互转，秒数格式化
    /// </summary>
    public static class TimeUtil
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static int DateTimeToTimestamp(DateTime time)
        {
            // Converts to UTC first so the difference from the UTC epoch does not depend on the
            // time zone; the int cast drops fractional seconds.
            return (int)(time.ToUniversalTime() - Epoch).TotalSeconds;
        }

        public static DateTime TimestampDateTime(long timestamp)
        {
            return Epoch.AddSeconds(timestamp).ToLocalTime();
        }

        /// <summary>
        /// 秒数格式化为 时:分:秒
        /// </summary>
        public static string FormatSeconds(int seconds)
        {
            if (seconds < 0) seconds = 0;
            // Hours are not wrapped at 24: 3725 gives 01:02:05 and 90000 gives 25:00:00.
            return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        }
    }
}
