using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using WellaNor;
using Xunit;

namespace Enterprise.Tests.WellaNor
{
    /// <summary>
    /// 006_WellaNor: the monitor's jobs that touch no WPF type (its results go to the WPF main window,
    /// so the poll and the queue handling are reached through MonitoringProc's own private steps).
    /// All tests share the program's conf folder (..\conf beside WellaNor.exe), hence one class.
    /// </summary>
    public class WellaNorTests
    {
        /// <summary>
        /// The same conf folder ParamArr reads, found from where the WellaNor assembly sits, so the
        /// tests steer the program through its real files.
        /// </summary>
        private static readonly string ConfDir = Path.GetFullPath(Path.Combine(
            Path.GetDirectoryName(typeof(ParamArr).Assembly.Location), @"..\conf"));

        public WellaNorTests()
        {
            Directory.CreateDirectory(ConfDir);
            // Config.xml wins over the INI, so one left by an earlier test would override the INI
            // each test writes.
            File.Delete(Path.Combine(ConfDir, ParamArr.XML_CONFIG_FILENAME));
        }

        private static void WriteIni(params string[] lines)
        {
            // Replaces the whole INI with one [KEYVALUES] section. A key given blank reads as the
            // built-in default, as the layering test shows.
            File.WriteAllText(Path.Combine(ConfDir, ParamArr.INI_FILENAME),
                "[KEYVALUES]\r\n" + string.Join("\r\n", lines) + "\r\n");
        }

        private static object Call(MonitoringProc mp, string method, params object[] args)
        {
            // Non-public instance methods only. Out and ref parameters come back in the args
            // array, which the poll below reads.
            return typeof(MonitoringProc).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mp, args);
        }

        private static Dictionary<string, ServerControl> Servers(MonitoringProc mp)
        {
            return (Dictionary<string, ServerControl>)typeof(MonitoringProc)
                .GetField("_dicServerList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mp);
        }

        /// <summary>
        /// Binding to port 0 lets the OS choose an unused loopback port. It is released at once, so
        /// nothing listens on it afterwards.
        /// </summary>
        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void StatusPoll_TellsFileAbsentFileAndServerDownApart()
        {
            // Read before the monitor is made, so its HTTP polls use these timers.
            WriteIni("HTTP_CONN_TIMER=3000", "HTTP_READWRITE_TIMER=3000");
            ParamArr.ReadIniFile();
            int port = FreePort();
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Stub server: 200 with a three-line body for PCResetRequest.txt, 500 for
            // DBErrorDetect.txt, 404 for anything else. The loop ends when server.Close makes
            // GetContext throw, and the catch swallows that.
            Thread th = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext c = server.GetContext();
                        string path = c.Request.Url.AbsolutePath;
                        c.Response.StatusCode = path == "/asf900/PCResetRequest.txt" ? 200
                            : path == "/asf900/DBErrorDetect.txt" ? 500 : 404;
                        if (c.Response.StatusCode == 200)
                        {
                            byte[] body = System.Text.Encoding.UTF8.GetBytes("013\r\n2026/01/01 00:00:00\r\n001\r\n");
                            c.Response.OutputStream.Write(body, 0, body.Length);
                        }
                        c.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            });
            // A thread still blocked in GetContext must not keep the test process alive.
            th.IsBackground = true;
            th.Start();

            MonitoringProc mp = new MonitoringProc();
            try
            {
                Func<string, string, string> poll = (addr, file) =>
                {
                    // The address already carries the stub's port. The GOT_FILE case passes only
                    // if that port, not the 80 beside it, is used. Slots 1 and 2 receive the
                    // result code and the body.
                    object[] args = { Call(mp, "MakeCheckUrl", addr, 80, file), null, null, "1" };
                    Call(mp, "HttpGetFile", args);
                    return args[1] + "|" + args[2];
                };
                string host = "127.0.0.1:" + port;
                Assert.Equal("GOT_FILE|013\r\n2026/01/01 00:00:00\r\n001\r\n", poll(host, "PCResetRequest.txt"));
                // A 404 means the server answered but the file is absent, and no body is returned.
                Assert.Equal("FILE_NOT_FOUND|", poll(host, "MddbErrorDetect.txt"));
                // Any other status, such as this 500, counts as a failed connection.
                Assert.Equal("CONN_NG|", poll(host, "DBErrorDetect.txt"));
                // A second free port has no listener, so the connect itself fails and gives the
                // same result as a 500.
                Assert.Equal("CONN_NG|", poll("127.0.0.1:" + FreePort(), "PCResetRequest.txt"));
            }
            finally
            {
                mp.Dispose();
                server.Close();
            }
        }

        [Fact]
        public void EditedServerList_IsTakenByTheMonitor()
        {
            // The counts below assume the server lists hold only what this test adds.
            XmlData.InitData();
            XmlData.AsfServers.BrokerList.Add(new Broker { BrokerID = "1", IPAddr = "127.0.0.1", IPPort = "80", Name = "", DataID = "1" });
            Assert.True(XmlData.WriteXml());
            ParamArr.ReadIniFile();
            MonitoringProc mp = new MonitoringProc();
            try
            {
                // A state that is not the default, so the merge can be seen to keep it.
                Servers(mp)["1"].Status = ClsConst.STS_RESTART;

                // An edit (address changed, node added) merges and keeps the state of known servers.
                XmlData.AsfServers.BrokerList[0].IPAddr = "127.0.0.1:8081";
                XmlData.AsfServers.FMNodeList.Add(new FMNode { FMNodeID = "1", BrokerID = "1", IPAddr = "127.0.0.1", IPPort = "8080", Name = "", DataID = "2" });
                Assert.True(XmlData.WriteXml());
                Call(mp, "ProcessQueue", new CtrlQueItem(CtrlQueItem.CONT_CODE.DB_UPDATE, 0));
                Assert.Equal(2, Servers(mp).Count);
                Assert.Equal("127.0.0.1:8081", Servers(mp)["1"].IPAddr);
                Assert.Equal(ClsConst.STS_RESTART, Servers(mp)["1"].Status);
                // The FM node is keyed by its DataID "2".
                Assert.Equal(1, Servers(mp)["2"].NodeType);

                // A delete renumbers and asks for a refresh, which drops the old state.
                Call(mp, "ProcessQueue", new CtrlQueItem(CtrlQueItem.CONT_CODE.DB_UPDATE, 1));
                Assert.Equal(ClsConst.STS_UNK, Servers(mp)["1"].Status);
            }
            finally
            {
                mp.Dispose();
            }
        }

        [Fact]
        public void ConfFiles_AreLayeredAndWrittenBack()
        {
            // Covers a comment line, spaces around "=", and blank values.
            WriteIni("; comment", "LOG_KEEP_DAYS = 7", "HTTP_CONN_ERROR_COUNT=", "LANGAGE=", "ERROR_SOUND_ONOFF=1");
            Assert.True(ParamArr.ReadIniFile());
            Assert.Equal(7, ParamArr.GetParamInt("LOG_KEEP_DAYS"));
            // Blank value, so the built-in default of 4 applies.
            Assert.Equal(4, ParamArr.GetParamInt("HTTP_CONN_ERROR_COUNT"));
            // A blank language is taken from the culture and stored in the INI.
            string lang = ParamArr.GetParamStr("LANGAGE");
            Assert.Contains("LANGAGE=" + lang, File.ReadAllText(Path.Combine(ConfDir, ParamArr.INI_FILENAME)));

            // The tray's alarm switch is kept in Config.xml, which wins over the INI.
            ParamArr.SetParamInt("ERROR_SOUND_ONOFF", 0);
            Assert.True(ParamArr.WriteConfigXMLFile());
            // Rewrites one key only. The re-read shows Config.xml still overriding
            // ERROR_SOUND_ONOFF=1 from the INI.
            Assert.True(ParamArr.WriteIniFile("LOG_KEEP_DAYS", "9"));
            Assert.True(ParamArr.ReadIniFile());
            Assert.Equal(0, ParamArr.GetParamInt("ERROR_SOUND_ONOFF"));
            Assert.Equal(9, ParamArr.GetParamInt("LOG_KEEP_DAYS"));

            // The file holds a backslash followed by "n", and GetText turns it into a newline.
            File.WriteAllText(Path.Combine(ConfDir, "English.ini"), "[KEYVALUES]\r\nmsg0001=Servers\\nwatched\r\n");
            LangCtl.Langage = LangCtl.LANG_EN;
            Assert.True(LangCtl.ReadIniFile());
            Assert.Equal("Servers\nwatched", LangCtl.GetText("msg0001"));
        }

        [Fact]
        public void JapaneseTexts_ReplaceEveryBuiltInText()
        {
            // LANGAGE=JP reads the shipped Japanese.ini (UTF-8 with a byte order mark, whatever the code page),
            // laid in the conf folder beside the runner's copy of WellaNor.exe.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "conf", "Japanese.ini"),
                Path.Combine(ConfDir, "Japanese.ini"), true);
            LangCtl.Langage = LangCtl.LANG_JP;
            Assert.True(LangCtl.ReadIniFile());
            Assert.Equal("終了", LangCtl.GetText("mnu0002"));
            Assert.Equal("サーバーがPCの再起動を要求しています（理由 {0}）。PCを再起動してください。", LangCtl.GetText("msg2004DUNK"));
            Dictionary<string, string> texts = (Dictionary<string, string>)typeof(LangCtl)
                .GetField("_dicLangage", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            foreach (KeyValuePair<string, string> text in texts)
            {
                // Every text needs a kana or CJK character. Only "OK" and the date pattern stay as
                // they are in Japanese too.
                Assert.Matches("[\u3040-\u30ff\u4e00-\u9fff]|^OK$|^yyyy/MM/dd HH:mm:ss$", text.Value);
            }
        }

        [Fact]
        public void LogFolders_OlderThanKeepDays_AreDeleted()
        {
            string logDir = Path.Combine(Path.GetTempPath(), "wellanor-log-" + Guid.NewGuid().ToString("N"));
            // Writes to <logDir>/yyyyMMdd/WellaNor.log on the "LibLog" logger. The monitor finds
            // the log root through this appender, so its cleanup runs in a temporary folder.
            RollingFileAppender appender = new RollingFileAppender
            {
                File = logDir + "/",
                StaticLogFileName = false,
                RollingStyle = RollingFileAppender.RollingMode.Date,
                DatePattern = "yyyyMMdd'/WellaNor.log'",
                Layout = new PatternLayout("%message%newline"),
            };
            appender.ActivateOptions();
            Logger logger = (Logger)((Hierarchy)LogManager.GetRepository(typeof(LibLog.LogW).Assembly)).GetLogger("LibLog");
            logger.AddAppender(appender);
            try
            {
                // With LOG_KEEP_DAYS=3, today-4 is past the limit and is deleted together with its
                // subfolder, while today-3 stays.
                string expired = DateTime.Today.AddDays(-4).ToString("yyyyMMdd");
                string kept = DateTime.Today.AddDays(-3).ToString("yyyyMMdd");
                Directory.CreateDirectory(Path.Combine(logDir, expired, "sub"));
                Directory.CreateDirectory(Path.Combine(logDir, kept));
                // Month 13 is not a date, so this folder is left alone.
                Directory.CreateDirectory(Path.Combine(logDir, "20201340"));
                WriteIni("LOG_KEEP_DAYS=3");
                ParamArr.ReadIniFile();

                MonitoringProc mp = new MonitoringProc();
                // TIMER_RESTART is the step that runs the log cleanup.
                Call(mp, "ProcessQueue", new CtrlQueItem(CtrlQueItem.CONT_CODE.TIMER_RESTART));
                mp.Dispose();

                Assert.False(Directory.Exists(Path.Combine(logDir, expired)));
                Assert.True(Directory.Exists(Path.Combine(logDir, kept)));
                Assert.True(Directory.Exists(Path.Combine(logDir, "20201340")));
                // Today's folder and file belong to the appender and must survive the cleanup.
                Assert.True(File.Exists(Path.Combine(logDir, DateTime.Today.ToString("yyyyMMdd"), "WellaNor.log")));
            }
            finally
            {
                // The logger is static and shared, so the appender is detached before its folder
                // is removed.
                logger.RemoveAppender(appender);
                appender.Close();
                Directory.Delete(logDir, true);
            }
        }
    }
}
