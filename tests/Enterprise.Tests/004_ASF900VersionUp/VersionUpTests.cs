extern alias VersionUp;

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Xunit;
using InstallMode = VersionUp::ASF900VersionUp.Utilities.SystemUnit.InstallMode;
using InstallStart = VersionUp::ASF900VersionUp.Utilities.SystemUnit.InstallStart;
using LicenseKeyManage = VersionUp::CydeRio.Utilities.KMSUnit.LicenseKeyManage;
using ServiceControl = VersionUp::CydeRio.Utilities.SystemUnit.ServiceControl;
using TaskSchedulerControl = VersionUp::ASF900VersionUp.Utilities.TaskSchedulerControl;

namespace Enterprise.Tests.ASF900VersionUp
{
    public class VersionUpTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "vup_" + Guid.NewGuid().ToString("N"));

        public VersionUpTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // Reads the table the way MainWindow.programUpdateStart does: row by row until installTableGet says no.
        private static List<string> Steps(bool master)
        {
            DataTable table = new DataTable();
            InstallStart.Instance.installTableRegist(table);
            string emsg = string.Empty;
            Assert.True(InstallStart.Instance.installTableSet(table, master, "", ref emsg));

            List<string> steps = new List<string>();
            short mode = 0;
            string path = "", opt = "", title = "", subtitle = "", sttmsg = "", endmsg = "", errmsg = "";
            short i = 0;
            // installTableGet returns false past the last row, which ends the loop.
            while (InstallStart.Instance.installTableGet(table, i, ref mode, ref path, ref opt, ref title, ref subtitle, ref sttmsg, ref endmsg, ref errmsg))
            {
                Assert.NotEqual(string.Empty, title);
                // These strings must match the InstallMode names exactly as written.
                steps.Add((InstallMode)mode + "|" + path + "|" + opt);
                i++;
            }
            // Every row was read exactly once.
            Assert.Equal(table.Rows.Count, i);
            return steps;
        }

        [Fact]
        public void SequenceTable_MasterAlsoUpdatesBrokerAndSlaveDoesNot()
        {
            Assert.Equal(new List<string> {
                "UPADTE_SUBWIN||", "UPADTE_SUBWIN2||", @"UPADTE_PROGRAM||\patch\programBL", @"UPDATE_ACTION|\patch\middleware\setup.bat|",
                @"UPDATE_SQL|script\FMNode|", @"UPDATE_SQL|script\Broker|", "REBUILD_RDB|tmp_receive_info|OMM",
                "REBUILD_MDDB||", "REG_AGENT||" }, Steps(true));

            // A slave fails a Broker SQL step, so its table must not hold one.
            Assert.Equal(new List<string> {
                "UPADTE_SUBWIN||", "UPADTE_SUBWIN2||", @"UPADTE_PROGRAM||\patch\program", @"UPDATE_ACTION|\patch\middleware\setup.bat|",
                @"UPDATE_SQL|script\FMNode|", "REBUILD_MDDB||", "REG_AGENT||" }, Steps(false));
        }

        [Fact]
        public void ProgramInstall_ChecksTheInstallersExitCode()
        {
            string script = Path.Combine(dir, "setup.sh");
            // The script exits with its first argument, so the exit code is chosen by the test.
            File.WriteAllText(script, "exit $1\n");
            string emsg = string.Empty;

            Assert.True(InstallStart.Instance.ProgramInstall("/bin/sh", script + " 0", ref emsg));
            Assert.Equal(string.Empty, emsg);

            Assert.False(InstallStart.Instance.ProgramInstall("/bin/sh", script + " 3", ref emsg));
            Assert.Contains("exit code 3", emsg);

            // Reset, because the failure above left text in emsg.
            emsg = string.Empty;
            // A missing executable fails with a message and does not throw.
            Assert.False(InstallStart.Instance.ProgramInstall(Path.Combine(dir, "missing.exe"), "", ref emsg));
            Assert.NotEqual(string.Empty, emsg);
        }

        [Fact]
        public void ServiceControl_ServiceThatDoesNotExist_IsNotRunningAndCannotBeStartedOrStopped()
        {
            // The update's first step passes only while no listed service answers "running".
            Assert.Equal(-1, ServiceControl.Instance.ServiceStartCheck("ASF950_NoSuchService"));
            Assert.False(ServiceControl.Instance.ServiceStart("ASF950_NoSuchService"));
            Assert.False(ServiceControl.Instance.ServiceStop("ASF950_NoSuchService"));
        }

        [Fact]
        public void TaskRegistCheck_SchedulerThatCannotBeReached_DoesNotReportTheTasksRegistered()
        {
            // Under Mono the task scheduler (COM) cannot be created, so nothing is checked.
            string emsg = string.Empty;
            Assert.False(TaskSchedulerControl.TaskRegistCheck(new string[] { "ASF950_NoSuchTask" }, 0, ref emsg));
            // The failure text carries the "[NG] " prefix.
            Assert.StartsWith("[NG] ", emsg);
        }

        [Fact]
        public void LicenseList_SavedListReadsBackAndAMissingFileGivesAnEmptyList()
        {
            List<string> list = new List<string> { "MPRID0001", "AAAA-BBBB-CCCC-DDDD" };
            Assert.True(LicenseKeyManage.Instance.saveSetting(list, dir));

            string[] files = Directory.GetFiles(dir, "*.xml");
            // saveSetting writes exactly one XML file into the folder.
            Assert.Single(files);
            Assert.Equal(list, LicenseKeyManage.Instance.readSetting(files[0]));

            // A missing file gives an empty list, not null.
            Assert.Empty(LicenseKeyManage.Instance.readSetting(Path.Combine(dir, "none.xml")));
        }
    }
}
