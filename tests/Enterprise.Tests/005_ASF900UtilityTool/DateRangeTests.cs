using System;
using System.Collections.Generic;
using ASF900UtilityTool.Utility;
using Npgsql;
using Xunit;

namespace Enterprise.Tests.ASF900UtilityTool
{
    /// <summary>
    /// Date range of the alarm-history and log pages (npgsqlcmd, DateTimeUtil).
    /// </summary>
    public class DateRangeTests
    {
        private const string OMM = "Server=127.0.0.1;Port=5432;User Id=OMM_USER;Password=omm_local;Database=OMM";

        private static DateTime Utc(string local)
        {
            return DateTimeUtil.ConvLocalToUTCDateTime(local);
        }

        [Fact]
        public void AlarmRangeSelectsRowsBetweenLocalBoundsStoredAsUtc()
        {
            // Only the :dtFrom and :dtTo placeholders go into the SQL. SetParameter below must get
            // the same two strings.
            string sql = npgsqlcmd.Instance.CheckInputData("SELECT id FROM tmp_alarm", "event_timestamp",
                "2026/01/02 10:00", "2026/01/02 12:00");
            using (NpgsqlConnection conn = new NpgsqlConnection(OMM))
            {
                conn.Open();
                // The TEMP table lives only on this connection.
                new NpgsqlCommand("CREATE TEMP TABLE tmp_alarm (id int, event_timestamp timestamp)", conn).ExecuteNonQuery();
                NpgsqlCommand ins = new NpgsqlCommand("INSERT INTO tmp_alarm VALUES (1, @a), (2, @b), (3, @c), (4, @d)", conn);
                // Stored as UTC of the local times, one minute outside and exactly on each bound.
                ins.Parameters.AddWithValue("a", Utc("2026/01/02 09:59:00"));
                ins.Parameters.AddWithValue("b", Utc("2026/01/02 10:00:00"));
                ins.Parameters.AddWithValue("c", Utc("2026/01/02 12:00:00"));
                ins.Parameters.AddWithValue("d", Utc("2026/01/02 12:01:00"));
                ins.ExecuteNonQuery();

                List<int> ids = new List<int>();
                NpgsqlCommand cmd = npgsqlcmd.Instance.SetParameter(conn, sql + " ORDER BY id", "2026/01/02 10:00", "2026/01/02 12:00");
                using (NpgsqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read()) ids.Add(dr.GetInt32(0));
                }
                // Both bounds are inclusive: 10:00 and 12:00 are in, 09:59 and 12:01 are out.
                Assert.Equal(new[] { 2, 3 }, ids);

                // Only a start: everything from it on.
                ids.Clear();
                sql = npgsqlcmd.Instance.CheckInputData("SELECT id FROM tmp_alarm", "event_timestamp", "2026/01/02 12:00", "");
                cmd = npgsqlcmd.Instance.SetParameter(conn, sql + " ORDER BY id", "2026/01/02 12:00", "");
                using (NpgsqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read()) ids.Add(dr.GetInt32(0));
                }
                // 12:00 itself is included, and so is everything after it.
                Assert.Equal(new[] { 3, 4 }, ids);
            }
        }

        [Fact]
        public void RangeInputRules()
        {
            // With both bounds empty the SQL comes back unchanged.
            Assert.Equal("SELECT * FROM t", npgsqlcmd.Instance.CheckInputData("SELECT * FROM t", "c", "", ""));
            Assert.Equal("SELECT * FROM t WHERE c <= :dtTo", npgsqlcmd.Instance.CheckInputData("SELECT * FROM t", "c", "", "2026/01/02 10:00"));
            // Not a date, or the start after the end: refused.
            Assert.Null(npgsqlcmd.Instance.CheckInputData("SELECT * FROM t", "c", "2026/13/02 10:00", ""));
            // Any trailing text makes the value no date, so the result is null.
            Assert.Null(npgsqlcmd.Instance.CheckInputData("SELECT * FROM t", "c", "2026/01/02 10:00' OR '1'='1", ""));
            Assert.Null(npgsqlcmd.Instance.CheckInputData("SELECT * FROM t", "c", "2026/01/03 00:00", "2026/01/02 00:00"));
        }

        [Fact]
        public void LogRangeTakesOnlyWellFormedUtcValues()
        {
            // This variant writes the values into the SQL as literals. It therefore takes only
            // this exact format.
            Assert.Equal("SELECT * FROM t WHERE c BETWEEN '2026-01-02 01:00:00.000' AND '2026-01-02 03:00:00.000'",
                npgsqlcmd.Instance.CheckInputDataDirect("SELECT * FROM t", "c", "2026-01-02 01:00:00.000", "2026-01-02 03:00:00.000"));
            Assert.Equal("SELECT * FROM t WHERE c >= '2026-01-02 01:00:00.000'",
                npgsqlcmd.Instance.CheckInputDataDirect("SELECT * FROM t", "c", "2026-01-02 01:00:00.000", ""));
            // Text after a well-formed value is refused, because it would land inside the SQL.
            Assert.Null(npgsqlcmd.Instance.CheckInputDataDirect("SELECT * FROM t", "c", "2026-01-02 01:00:00.000'; DROP TABLE t; --", ""));
        }

        [Fact]
        public void LocalAndUtcConvertBackAndForth()
        {
            DateTime utc = DateTimeUtil.ConvLocalToUTCDateTime("2026/07/01 12:34:00");
            Assert.Equal(new DateTime(2026, 7, 1, 12, 34, 0), DateTimeUtil.ConvUTCToLocalDateTime(utc));
            Assert.Equal(DateTimeUtil.ConvUTCToLocalDateTime(utc), DateTimeUtil.LocalDateTime(utc.ToString("yyyy-MM-ddTHH:mm:ss.fff")));
            Assert.Equal(DateTimeUtil.ConvUTCToLocalDateTime(utc), DateTimeUtil.ConvUTCToLocalDateTime(utc.ToString("yyyy-MM-dd HH:mm:ss")));
            // Invariant culture keeps "/" as the separator whatever the host's date settings are.
            Assert.Equal(DateTime.Today.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) + " 00:00", DateTimeUtil.GetRangeDateTimeNow());
        }
    }
}
