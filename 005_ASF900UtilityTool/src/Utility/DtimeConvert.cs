/*
 * Formats a local DateTime as UTC text, through a single shared instance.
 */
using System;
using Npgsql;

namespace ASF900UtilityTool.Utility
{
    class DtimeConvert
    {
        private static DtimeConvert instance;

        public static DtimeConvert Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DtimeConvert();
                }
                return instance;
            }
        }

        //----------------------------------
        // local datetime -> UTC datetime string
        //----------------------------------
        public string ConvertLocalToUtcDatetime(DateTime dtimelocal)
        {

            TimeZoneInfo tzlocal = TimeZoneInfo.Local;

            // Unspecified and Local values are both read as machine-local time; on a machine at
            // UTC+9, 09:30:00 local gives 00:30:00 in the time part. A time skipped by a
            // daylight-saving change throws ArgumentException.
            return TimeZoneInfo.ConvertTimeToUtc(dtimelocal, tzlocal).ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
