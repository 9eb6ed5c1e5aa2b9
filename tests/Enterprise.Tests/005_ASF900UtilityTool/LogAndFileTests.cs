using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using ASF900UtilityTool.Utility;
using Npgsql;
using Xunit;

namespace Enterprise.Tests.ASF900UtilityTool
{
    /// <summary>
    /// Log page query and texts, best-shot table, CSV export, the backup zip and the face index copy.
    /// </summary>
    public class LogAndFileTests : IDisposable
    {
        private const string BRK = "Server=127.0.0.1;Port=5432;User Id=BRK_USER;Password=brk_local;Database=BRK";
        private readonly string dir = Path.Combine(Path.GetTempPath(), "p005_" + Guid.NewGuid().ToString("N"));

        public LogAndFileTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ServiceLogOfARangeIsReadAndNamed()
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(BRK))
            {
                conn.Open();
                // Temporary tables come first in PostgreSQL's default search path. On this
                // connection this table is used in place of any real one.
                new NpgsqlCommand("CREATE TEMP TABLE monitoring_history (history_number bigint, history_division smallint, " +
                    "alive_monitoring_info_id bigint, service_name text, state_update_datetime timestamp, remarks text)", conn).ExecuteNonQuery();
                new NpgsqlCommand("INSERT INTO monitoring_history VALUES " +
                    "(1, 0, 7, 'EXT01', '2026-01-02 00:30', '1'), (2, 1, 8, 'FM', '2026-01-02 01:30', '1'), " +
                    "(3, 2, 7, 'EXT01', '2026-01-02 03:30', 'disk full')", conn).ExecuteNonQuery();

                NpgsqlDataReader dr = null;
                // The range starts at 01:00 with no end, so row 1 at 00:30 is left out.
                Assert.True(DbMonitoringHistory.Instance.ServiceLogDbGet(conn, "2026-01-02 01:00:00.000", "", ref dr));
                List<string> rows = new List<string>();
                while (dr.Read())
                {
                    // Column indexes follow the query's column order, not the table's.
                    rows.Add(dr.GetInt64(5) + " " + DbMonitoringHistory.Instance.DivisionGet(dr.GetInt16(4)) + " "
                        + DbMonitoringHistory.Instance.EventGet(dr.GetInt16(4), dr.GetString(3)));
                }
                dr.Close();
                // Sorted because the query's row order is not what is tested.
                rows.Sort();
                Assert.Equal(new[] { "2 FM node Not Available", "3 Error disk full" }, rows);
            }
            Assert.Equal("Running", DbMonitoringHistory.Instance.EventGet(0, "1"));
            Assert.Equal("Face Database is normal", DbMonitoringHistory.Instance.EventGet(0, "12"));
            Assert.Equal("Available", DbMonitoringHistory.Instance.EventGet(1, "0"));
        }

        [Fact]
        public void CameraReceiveTableCountsAndSorts()
        {
            DtCamRcvTable t = DtCamRcvTable.Instance;
            t.CamRcvTableRegist();
            t.CamRcvTableAdd("10.0.0.1", "2", "2026/01/02 10:00:00");
            t.CamRcvTableAdd("10.0.0.1", "1", "2026/01/02 11:00:00");
            // Sets the count of hour "09" to 42 for camera 1 at that address. It shows up as
            // column "Time09".
            Assert.True(t.CamRcvTableUpdate("10.0.0.1", "1", "09", "42"));
            Assert.True(t.CamRcvTableIpaSet("10.0.0.1", "1", "192.168.0.11"));
            // No row has this address and camera, so nothing is set.
            Assert.False(t.CamRcvTableIpaSet("10.0.0.2", "1", "192.168.0.12"));

            DataTable dt = new DataTable();
            Assert.True(t.CamRcvTableSort(DtCamRcvTable.DT_CAMERA_ID, DtCamRcvTable.SORT_DIR_ASC, ref dt));
            // Camera "1" comes first when ascending, although it was added second.
            Assert.Equal("1", dt.Rows[0][DtCamRcvTable.DT_CAMERA_ID]);
            Assert.Equal("42", dt.Rows[0]["Time09"]);
            // An hour that was never updated reads "0".
            Assert.Equal("0", dt.Rows[0]["Time10"]);
            Assert.Equal("192.168.0.11", dt.Rows[0][DtCamRcvTable.DT_CAMERA_IP]);
            Assert.True(t.CamRcvTableSort(DtCamRcvTable.DT_CAMERA_ID, DtCamRcvTable.SORT_DIR_DESC, ref dt));
            Assert.Equal("2", dt.Rows[0][DtCamRcvTable.DT_CAMERA_ID]);
            // An hour column header gives no field: no sort, and no exception.
            Assert.False(t.CamRcvTableSort(string.Empty, DtCamRcvTable.SORT_DIR_ASC, ref dt));
        }

        [Fact]
        public void CsvQuotesOnlyWhereNeeded()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Camera ID");
            dt.Columns.Add("Remarks");
            dt.Rows.Add("1", "a,b");
            dt.Rows.Add("2", "say \"hi\"");
            dt.Rows.Add("3", " x");
            string csv = Path.Combine(dir, "cam.csv");
            CsvConvert.Instance.ConvertDataTableToCsv(dt, csv, true);

            byte[] bytes = File.ReadAllBytes(csv);
            // 0xEF would be the first byte of a UTF-8 byte order mark. The file starts without
            // one.
            Assert.NotEqual(0xEF, bytes[0]);
            // Only a comma, a quote or a leading space cause quoting. Quotes are doubled and lines
            // end in CRLF.
            Assert.Equal("Camera ID,Remarks\r\n1,\"a,b\"\r\n2,\"say \"\"hi\"\"\"\r\n3,\" x\"\r\n", Encoding.UTF8.GetString(bytes));
        }

        [Fact]
        public void BackupZipRoundTrip()
        {
            string dump = Path.Combine(dir, "FaceMatchbackup_20260102030405.sql");
            File.WriteAllText(dump, "CREATE TABLE camera_info ();\n");
            string zip = Path.Combine(dir, "FaceMatchbackup_20260102030405.sql.zip");
            string err = null;
            Assert.True(CompressZip.Instance.CompressToZipFile(dump, string.Empty, zip, ref err));

            string outDir = Path.Combine(dir, "restore");
            Directory.CreateDirectory(outDir);
            string first = null;
            Assert.True(CompressZip.Instance.UnCompressFromZipFile(zip, outDir, ref first, ref err));
            // The reported path is joined with "/" here.
            Assert.Equal(outDir + "/FaceMatchbackup_20260102030405.sql", first);
            Assert.Equal("CREATE TABLE camera_info ();\n", File.ReadAllText(first));

            // An entry that would land outside the folder is neither extracted nor reported.
            string evil = Path.Combine(dir, "evil.zip");
            using (Ionic.Zip.ZipFile z = new Ionic.Zip.ZipFile())
            {
                z.AddEntry("../outside.sql", "x");
                z.Save(evil);
            }
            // The call still succeeds, but it reports no file and writes nothing above the folder.
            Assert.True(CompressZip.Instance.UnCompressFromZipFile(evil, outDir, ref first, ref err));
            Assert.Equal(string.Empty, first);
            Assert.False(File.Exists(Path.Combine(dir, "outside.sql")));
        }

        [Fact]
        public void IndexCopyFailsWhereTheFolderCannotBeMade()
        {
            // The face index reset (MddbIndex) reports NG when this copy of the initial files fails.
            // FileAccess is also compiled into 001, hence reached through 005's assembly.
            Type type = typeof(CompressZip).Assembly.GetType("ASF900UtilityTool.Utility.FileAccess");
            object files = type.GetProperty("Instance").GetValue(null);
            // Invoke returns object, so the results below are compared as boxed bools.
            Func<string, string, object> dirCopy = (from, to) => type.GetMethod("dirCopy").Invoke(files, new object[] { from, to });
            string init = Path.Combine(dir, "00_face_init");
            Directory.CreateDirectory(init);
            File.WriteAllText(Path.Combine(init, "face.idx"), "0");
            // A plain file named "file" makes a folder under it impossible to create.
            File.WriteAllText(Path.Combine(dir, "file"), "x");
            Assert.Equal(false, dirCopy(init, Path.Combine(dir, "file", "mddb")));
            // Into a folder that is there: under Mono a DirectoryInfo does not see the folder that it has
            // just made, so the copy into a new one fails at its attributes here.
            Directory.CreateDirectory(Path.Combine(dir, "mddb"));
            Assert.Equal(true, dirCopy(init, Path.Combine(dir, "mddb")));
        }

        [Fact]
        public void RestoreRefusesNoFileAndOtherDatabases()
        {
            string emsg = string.Empty;
            Assert.False(DbManagement.Instance.PostgreRestore("OMM", dir, string.Empty, string.Empty, ref emsg));
            // Without a file name nothing is restored.
            Assert.Equal("Load file nothing !", emsg);
            Assert.False(DbManagement.Instance.PostgreRestore("MM", dir, Path.Combine(dir, "x.sql"), string.Empty, ref emsg));
            // Only some database names may be restored. "MM" is refused by name.
            Assert.Equal("Restore Database Name illeagal(MM)!", emsg);
            // Neither refusal leaves a file in the folder.
            Assert.Empty(Directory.GetFiles(dir));
        }
    }
}
