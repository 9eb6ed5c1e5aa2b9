using System.Threading;
using Npgsql;
using Xunit;

namespace Enterprise.Tests.ASF950Monitoring
{
    /// <summary>
    /// 003 run as its own process: the newest high and low face index tables of MM against the
    /// search flag of OMM.
    /// </summary>
    public class MonitoringTests : System.IDisposable
    {
        private const string FLAG_SQL = "SELECT value FROM parameter_info WHERE key1='msm_search' AND key2='mddb_enable'";
        private readonly TempDir work = new TempDir();

        public MonitoringTests()
        {
            // Set to "1" first, so that a "0" afterwards can only come from the program.
            TestDb.Omm("UPDATE parameter_info SET value='1' WHERE key1='msm_search' AND key2='mddb_enable'");
            // Leftover tables from an earlier run could be the newest ones and decide the result.
            dropTables();
        }

        public void Dispose()
        {
            dropTables();
            work.Dispose();
        }

        [Theory]
        [InlineData(5, 5, "0")]
        [InlineData(5, 4, "1")]
        public void SearchFlagIsClearedOnlyWhenTheNewestTablesMatch(int high, int low, string flag)
        {
            // The older pair differs in name only. The 20261201 pair is newest and is the one
            // compared.
            table("face_md_data_related_info_20260101", 2);
            table("face_md_data_related_info_low_20260101", 2);
            table("face_md_data_related_info_20261201", high);
            table("face_md_data_related_info_low_20261201", low);

            // Run as a separate process with its own settings type and working folder.
            MonoProgram.Run(typeof(global::ASF950Monitoring.Properties.Settings), work.Path);

            Assert.Equal(flag, TestDb.Omm(FLAG_SQL));
        }

        // The program reads PostgreSQL's statistics, so the rows are analyzed and waited for.
        private static void table(string name, int rows)
        {
            TestDb.Mm("CREATE TABLE " + name + " (object_id integer)");
            TestDb.Mm("INSERT INTO " + name + " SELECT generate_series(1, @rows)", new NpgsqlParameter("rows", rows));
            TestDb.Mm("ANALYZE " + name);
            // Waits at most 100 × 100 ms, about 10 s. If the count is not reached, the assertion
            // decides.
            for (int i = 0; i < 100; i++)
            {
                object live = TestDb.Mm("SELECT n_live_tup FROM pg_stat_user_tables WHERE relname=@name", new NpgsqlParameter("name", name));
                // The column is bigint. A DBNull or no row fails the type test and the loop waits
                // again.
                if (live is long && (long)live == rows)
                {
                    return;
                }
                Thread.Sleep(100);
            }
        }

        private static void dropTables()
        {
            // "\_" makes the underscore literal in LIKE. This drops the high and low tables and
            // nothing else.
            TestDb.Mm("DO $$DECLARE t text; BEGIN FOR t IN SELECT tablename FROM pg_tables WHERE tablename LIKE 'face_md_data_related_info\\_%' LOOP EXECUTE 'DROP TABLE ' || quote_ident(t); END LOOP; END$$");
        }
    }
}
