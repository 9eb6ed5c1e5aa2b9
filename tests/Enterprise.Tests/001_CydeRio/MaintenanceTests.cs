using System;
using System.Collections.Generic;
using System.IO;
using CydeRio.Properties;
using Xunit;

namespace Enterprise.Tests.CydeRio
{
    public class MaintenanceTests
    {
        [Fact]
        public void DefaultServiceNamesStartWithRedisAndHavePpsAsProcess9_AsInTheUpdatesFile()
        {
            // MaintenancePageView's default names, process 1 to 10.
            string[] names = { Resources.msg9005, Resources.msg9006, Resources.msg9007, Resources.msg9008, Resources.msg9009,
                Resources.msg9010, Resources.msg9011, Resources.msg9012, Resources.msg9013, Resources.msg9014 };
            // StartProcExe waits on status keys in Redis after each start; proc9StatusSet hides row 9 unless PPS is on.
            Assert.Equal(Settings.Default.REDIS_TASK, names[0]);
            Assert.Equal(Settings.Default.PPS_TASK, names[8]);

            // 004's faceProcname.txt (Proc1Name to Proc10Name) lists the same services.
            List<string> listed = new List<string>();
            // The path goes five folders up from the test output folder, so it depends on how deep
            // the build puts that folder.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "004_ASF900VersionUp", "faceProcname.txt");
            foreach (string line in File.ReadAllLines(file))
            {
                // Only ProcNName lines are taken, in order from 1. "Proc1Name=" does not match
                // "Proc10Name=", because of the '='. A line that comes before its predecessor is
                // skipped, so the list comes out short.
                if (line.StartsWith("Proc" + (listed.Count + 1) + "Name="))
                {
                    // The value after the first '=' is kept with its quotes stripped:
                    // Proc1Name="x" gives x.
                    listed.Add(line.Substring(line.IndexOf('=') + 1).Trim('"'));
                }
            }
            Assert.Equal(names, listed);
        }

        [Fact]
        public void AlarmMailSwitchIsReadAfterABlankLine()
        {
            using (TempDir work = new TempDir())
            {
                // The blank line between entries checks that reading goes on past it to AlarmMail.
                File.WriteAllText(work.Combine("faceProcname.txt"), "ProcIndCtrl=\"0\"\r\n\r\nAlarmMail=\"1\"\r\n");
                string oldDir = Directory.GetCurrentDirectory();
                // The file is looked up in the current directory, so the test switches to the temp
                // folder and switches back in finally.
                Directory.SetCurrentDirectory(work.Path);
                try
                {
                    // Null clears the cached value so it is read from the file. It is cleared
                    // again afterwards so that other tests don't get this file's value.
                    global::CydeRio.Utilities.HiddenSettingsManager._AlarmMail = null;
                    Assert.True(global::CydeRio.Utilities.HiddenSettingsManager.AlarmMail);
                }
                finally
                {
                    global::CydeRio.Utilities.HiddenSettingsManager._AlarmMail = null;
                    Directory.SetCurrentDirectory(oldDir);
                }
            }
        }
    }
}
