using System;
using System.Globalization;

namespace ASF900UtilityTool.Utility
{
    /// <summary>
    /// 日時変換（DBとRedisはUTC、画面はローカル時刻）
    /// </summary>
    static class DateTimeUtil
    {
        // 画面の日時範囲の書式
        public const string RANGE_FORMAT = "yyyy/MM/dd HH:mm";

        /// <summary>
        /// 日時範囲の開始初期値（本日 00:00）
        /// </summary>
        public static string GetRangeDateTimeNow()
        {
            // Invariant culture keeps "/" as a literal slash; the "/" format specifier is
            // culture-dependent otherwise.
            return DateTime.Today.ToString(RANGE_FORMAT, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// UTC → ローカル時刻
        /// </summary>
        public static DateTime ConvUTCToLocalDateTime(DateTime dtUtc)
        {
            // Setting Kind to Unspecified makes ConvertTimeFromUtc treat the value as UTC. A Local
            // Kind would otherwise throw.
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(dtUtc, DateTimeKind.Unspecified), TimeZoneInfo.Local);
        }

        /// <summary>
        /// UTC文字列 → ローカル時刻
        /// </summary>
        public static DateTime ConvUTCToLocalDateTime(string strUtc)
        {
            return ConvUTCToLocalDateTime(DateTime.Parse(strUtc, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// ローカル時刻文字列（yyyy/MM/dd HH:mm:ss）→ UTC
        /// </summary>
        public static DateTime ConvLocalToUTCDateTime(string strLocal)
        {
            DateTime dtLocal = DateTime.Parse(strLocal, CultureInfo.InvariantCulture);
            // A local time that falls in a daylight-saving gap throws ArgumentException here.
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(dtLocal, DateTimeKind.Unspecified), TimeZoneInfo.Local);
        }

        /// <summary>
        /// UTC文字列（yyyy-MM-ddTHH:mm:ss.fff）→ ローカル時刻
        /// </summary>
        public static DateTime LocalDateTime(string strUtc)
        {
            // Exactly three fractional digits are required; any other shape throws
            // FormatException.
            DateTime dtUtc = DateTime.ParseExact(strUtc, "yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
            return ConvUTCToLocalDateTime(dtUtc);
        }
    }
}
