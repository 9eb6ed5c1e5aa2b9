/*
 * Reads switches from a key=value text file, faceProcname.txt, which is resolved against the
 * working directory, and exposes them as booleans. Both properties share one cached string loaded
 * from the AlarmMail key on first use. AlarmMail is true only for "1" and VIRuleManage only for
 * "99", so at most one of them can be true.
 */
using System;
using System.Text;
using System.Windows;
using Microsoft.Win32;
using TokenAuth;
using System.Windows.Markup;

namespace CydeRio.Utilities
{
    class HiddenSettingsManager
    {
        /// <summary>
        /// null means the value is not loaded yet. A missing key is cached as an empty string so
        /// the file is not read again. Because the field is public, setting it back to null forces
        /// a reload.
        /// </summary>
        public static string _AlarmMail = null;
        private const string FACE_PROC_FILE_PATH = "./";
        private const string FACE_PROC_FILE_NAME = "faceProcname.txt";

        private const string ALARM_MAIL = "AlarmMail";

        // メール配信ON/OFF
        public static Boolean AlarmMail
        {
            get
            {
                if (null == _AlarmMail)
                {
                    _AlarmMail = GetStringValue(ALARM_MAIL);
                    if (null == _AlarmMail)
                    {
                        _AlarmMail = string.Empty;
                    }
                }

                if ("1" == _AlarmMail)
                {
                    return true;
                }

                return false;
            }
        }
        public static Boolean VIRuleManage
        {
            get
            {
                if (null == _AlarmMail)
                {
                    _AlarmMail = GetStringValue(ALARM_MAIL);
                    if (null == _AlarmMail)
                    {
                        _AlarmMail = string.Empty;
                    }
                }

                if ("99" == _AlarmMail)
                {
                    return true;
                }

                return false;
            }
        }





        /// <summary>
        /// Returns the value from the first line that begins with "key=", or null if no line
        /// matches. StreamReader throws if the file is missing, and the exception propagates out of
        /// both getters.
        /// </summary>
        private static string GetStringValue(string target)
        {
            string retStr = null;
            string startStr = null;
            using (System.IO.StreamReader sr = new System.IO.StreamReader((FACE_PROC_FILE_PATH + FACE_PROC_FILE_NAME), System.Text.Encoding.UTF8))
            {
                startStr = target + "=";
                string line = string.Empty;
                do
                {
                    line = sr.ReadLine();
                    // The length check keeps Substring in range. For a bare "AlarmMail=" (10
                    // characters), Substring(11) would throw.
                    if (!string.IsNullOrEmpty(line) && (line.StartsWith(startStr)) && (startStr.Length < line.Length))
                    {
                        // Skips the character right after '=' and then trims double quotes. For
                        // example, AlarmMail="1" gives 1" and then 1.
                        string tmp = line.Substring(startStr.Length + 1);
                        retStr = tmp.Trim('"');
                        break;
                    }
                } while (null != line);
            }
            return retStr;
        }
    }
}
