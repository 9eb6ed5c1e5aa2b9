/*
 * Turns a local time into UTC text of the form yyyy-MM-dd HH:mm:ss, with no zone marker, using the
 * machine's time zone; reached through a lazily created shared instance.
 */
using System;

namespace CydeRio.Utilities.CommonUnit
{
    /// <summary>
    /// 日時変換クラス
    /// </summary>
    class DtimeConvert
    {
        static DtimeConvert instance;

        /// <summary>
        /// 共有インスタンス
        /// </summary>
        public static DtimeConvert Instance
        {
            get
            {
                if (instance == null) instance = new DtimeConvert();
                return instance;
            }
        }

        /// <summary>
        /// ローカル時刻をUTC化
        /// </summary>
        /// <param name="dtimelocal"></param>
        /// <returns></returns>
        public string ConvertLocalToUtcDatetime(DateTime dtimelocal)
        {
            TimeZoneInfo tzlocal = TimeZoneInfo.Local;
            // With a UTC+9 local zone, 18:30:00 local becomes 09:30:00 UTC on the same day.
            DateTime dtimeutc = TimeZoneInfo.ConvertTimeToUtc(dtimelocal, tzlocal);
            return ConvertDatetimeType(dtimeutc);
        }

        public string ConvertDatetimeType(DateTime dtimef)
        {
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("ja-JP");
            // HH is the 24-hour clock and every field is zero-padded, so 9:05:07 is written as
            // 09:05:07.
            return dtimef.ToString("yyyy-MM-dd HH:mm:ss", ci);
        }
    }
}
