using System;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Config;
using Npgsql;
using Xunit;
using asf900ImgGC;

namespace Enterprise.Tests.asf900ImgGC
{
    /// <summary>
    /// 002 run in-process from Program.Main, in a scratch working folder, with the test playing
    /// the deployment: a key table of made-up values for GetImageDir, and "OMM_USER" given the
    /// password that GetImageDir's own mkpq makes from it. The code keeps its placeholder table.
    /// </summary>
    public class ImgGcTests : IDisposable
    {
        /// <summary>
        /// Looked up by name because the type is not public. If it is renamed this is null, and
        /// every test fails in the constructor.
        /// </summary>
        private static readonly Type imageDir = typeof(Program).Assembly.GetType("asf900ImgGC.GetImageDir");
        private const string PATH_SQL = "SELECT value FROM parameter_info WHERE key1='img_save_path' AND key2=@key2";
        private const string PATH_SET_SQL = "UPDATE parameter_info SET value=@value WHERE key1='img_save_path' AND key2=@key2";

        private readonly TempDir work = new TempDir();
        private readonly string oldDir = Directory.GetCurrentDirectory();
        private readonly MemoryAppender log = new MemoryAppender();
        /// <summary>
        /// Field initializers run before the constructor body, so these hold the paths as they were
        /// before the constructor overwrites them.
        /// </summary>
        private readonly string oldThumbnail = (string)TestDb.Omm(PATH_SQL, new NpgsqlParameter("key2", "camera"));
        private readonly string oldAlarm = (string)TestDb.Omm(PATH_SQL, new NpgsqlParameter("key2", "alarm_history"));
        private string ommPassword = TestDb.OMM_PASSWORD;

        public ImgGcTests()
        {
            Directory.SetCurrentDirectory(work.Path);
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Program).Assembly), log);
            // Done before deploy(). After deploy the role's password is the derived one, and from
            // then on the calls below go through ommPassword.
            TestDb.Omm(PATH_SET_SQL, new NpgsqlParameter("value", work.Combine("thumbnail")), new NpgsqlParameter("key2", "camera"));
            TestDb.Omm(PATH_SET_SQL, new NpgsqlParameter("value", work.Combine("alarm")), new NpgsqlParameter("key2", "alarm_history"));
            deploy();
        }

        public void Dispose()
        {
            // Runs first, while ommPassword still opens the role. The TestDb.Omm restores that
            // follow need the original password back.
            omm("ALTER ROLE \"OMM_USER\" PASSWORD '" + TestDb.OMM_PASSWORD + "'");
            // The table is static and outlives this instance. It is cleared here and filled again
            // by the next constructor.
            Array.Clear(keyTable(), 0, keyTable().Length);
            TestDb.Omm(PATH_SET_SQL, new NpgsqlParameter("value", oldThumbnail), new NpgsqlParameter("key2", "camera"));
            TestDb.Omm(PATH_SET_SQL, new NpgsqlParameter("value", oldAlarm), new NpgsqlParameter("key2", "alarm_history"));
            LogManager.GetRepository(typeof(Program).Assembly).ResetConfiguration();
            Directory.SetCurrentDirectory(oldDir);
            work.Dispose();
        }

        [Fact]
        public void ThumbnailModeListsOnlyHourFoldersOlderThanTheCutoff()
        {
            string old = hourFolder("thumbnail", new DateTime(2020, 1, 2, 3, 0, 0));
            hourFolder("thumbnail", DateTime.UtcNow);

            // "-30" is the day cutoff. The folder of the current hour lies inside it and stays off
            // the list.
            main("-30");

            Assert.Equal(new[] { "rd /S /Q " + old }, File.ReadAllLines("img_filegc.bat"));
        }

        [Fact]
        public void FolderWithASpaceIsQuotedInTheBatchFile()
        {
            // The role password was changed by deploy(), so this connects with ommPassword and not
            // through TestDb.Omm.
            TestDb.Scalar("OMM", "OMM_USER", ommPassword, PATH_SET_SQL, new NpgsqlParameter("value", work.Combine("my images")), new NpgsqlParameter("key2", "camera"));
            string old = hourFolder("my images", new DateTime(2020, 1, 2, 3, 0, 0));

            main("-30");

            Assert.Equal(new[] { "rd /S /Q \"" + old + "\"" }, File.ReadAllLines("img_filegc.bat"));
        }

        [Fact]
        public void HourFolderTooShortForTheDateLeavesTheBatchFileClosed()
        {
            // "3" instead of "03": reading the date throws in that day folder.
            string old = hourFolder("thumbnail", new DateTime(2020, 1, 2, 3, 0, 0));
            Directory.CreateDirectory(work.Combine("thumbnail", "0001", "0001", "0001", "2020", "01", "03", "3"));

            main("-30");

            // Appending fails while Main still holds the file open. Empty text leaves the lines as
            // they were.
            File.AppendAllText("img_filegc.bat", string.Empty);
            Assert.Equal(new[] { "rd /S /Q " + old }, File.ReadAllLines("img_filegc.bat"));
        }

        [Fact]
        public void AlarmHistoryModeTakesTheRetentionFromTheBatchConfigPlusTheMargin()
        {
            // 30 days plus the margin of 1: a folder 31 days and 2 hours old goes, 29 days stays.
            batchConfig(30);
            string old = hourFolder("alarm", DateTime.UtcNow.AddDays(-31).AddHours(-2));
            hourFolder("alarm", DateTime.UtcNow.AddDays(-29));

            main("0", "2");

            Assert.Equal(new[] { "rd /S /Q " + old }, File.ReadAllLines("alarm_filegc.bat"));
            // The second argument "2" selects the alarm history mode, and only its batch file is
            // written.
            Assert.False(File.Exists("img_filegc.bat"));
        }

        [Theory]
        [InlineData("バッチ起動の引数が不足", 30)]
        [InlineData("バッチ起動で指定された引数が不正です。：x,--", 30, "x")]
        [InlineData("バッチ起動で指定された引数が不正です。：-30,3", 30, "-30", "3")]
        [InlineData("画像データバッチ終了", 400, "-30", "2")]
        public void BadArgumentsOrRetentionEndWithTheLogLineAndNoBatchFile(string logLine, int retention, params string[] args)
        {
            // 400 lies outside 1 to 366, so the last case ends with the closing log line and
            // writes no file.
            batchConfig(retention);
            hourFolder("thumbnail", new DateTime(2020, 1, 2, 3, 0, 0));
            hourFolder("alarm", new DateTime(2020, 1, 2, 3, 0, 0));

            main(args);

            Assert.Contains(log.GetEvents(), e => e.RenderedMessage.StartsWith(logLine));
            Assert.Empty(Directory.GetFiles(work.Path, "*.bat"));
        }

        [Fact]
        public void RetentionBoundsOfTheBatchConfig()
        {
            int days;
            // Outside 1 to 366 the read fails and the default applies: -(30 + 1) = -31.
            foreach (int outside in new[] { 0, 367 })
            {
                batchConfig(outside);
                Assert.False(readRetention(out days));
                Assert.Equal(-31, days);
            }
            // An accepted value comes back as -(days + 1). For example 1 gives -2 and 366 gives
            // -367.
            batchConfig(1);
            Assert.True(readRetention(out days));
            Assert.Equal(-2, days);
            batchConfig(366);
            Assert.True(readRetention(out days));
            Assert.Equal(-367, days);
        }

        private static bool readRetention(out int days)
        {
            return GetConfigData.Ext02ConfigFileRead(GetConfigData.DELETE_ALARMHISTORY, out days);
        }

        private static void main(params string[] args)
        {
            // Main is private. The string[] is wrapped in object[] so that it is passed as the one
            // argument.
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        // <root>/0001/0001/0001/YYYY/MM/DD/HH, the layout that Program reads the date from.
        private string hourFolder(string root, DateTime utc)
        {
            string path = work.Combine(root, "0001", "0001", "0001", utc.ToString("yyyy"), utc.ToString("MM"), utc.ToString("dd"), utc.ToString("HH"));
            Directory.CreateDirectory(path);
            return path;
        }

        private void batchConfig(int days)
        {
            // Built inside the working folder. It is found there only because the constructor made
            // that folder the current directory.
            string dir = work.Combine("C:", "ASF900", "batch", "conf", "ext02");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "batchConfig.xml"),
                "<config>\n  <entry key=\"rtAlarmHistoryRetentionPeriod\">\n    <value>" + days + "</value>\n  </entry>\n</config>\n");
        }

        private void deploy()
        {
            int[,] kk = keyTable();
            for (int r = 0; r < kk.GetLength(0); r++)
            {
                for (int c = 0; c < kk.GetLength(1); c++)
                {
                    // Even rows get 6. Odd rows cycle 1 to 9 by column, for example row 1, column
                    // 10 gets 2.
                    kk[r, c] = (r % 2 == 0) ? 6 : (c % 9) + 1;
                }
            }
            // The last element is filled by the call. Reflection writes ref and out results back
            // into this array.
            object[] sel = { "p", 2, string.Empty };
            imageDir.GetMethod("selpq", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, sel);
            object[] mk = { sel[2], "o", 2, string.Empty, string.Empty };
            imageDir.GetMethod("mkpq", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, mk);
            // mkpq's result comes back in the fourth slot of its argument array.
            string password = (string)mk[3];
            // Single quotes are doubled so the password stays one SQL string literal.
            omm("ALTER ROLE \"OMM_USER\" PASSWORD '" + password.Replace("'", "''") + "'");
            ommPassword = password;
        }

        private static int[,] keyTable()
        {
            return (int[,])imageDir.GetField("kk", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        private void omm(string sql)
        {
            TestDb.Scalar("OMM", "OMM_USER", ommPassword, sql);
        }
    }
}
