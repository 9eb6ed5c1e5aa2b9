/*
 * Reads one retention period out of a fixed XML config file by scanning lines, without an XML
 * parser, and returns it as a negative day count ready for DateTime.AddDays. The line after the
 * key line must hold <value>N</value>. N is checked against the MIN/MAX settings and widened by
 * the margin setting before it is negated.
 */
using System;
using System.Linq;

namespace asf900ImgGC
{
    class GetConfigData
    {
        private const string CONF_FILE_NAME = "C:/ASF900/batch/conf/ext02/batchConfig.xml";
        private const string PRM_CAMERA_RETENTION_DAYS = "faceMdDataRelatedInfoRetentionPeriod";
        private const string PRM_ALARM_RETENTINO_DAYS = "rtAlarmHistoryRetentionPeriod";

        private static string _retentionDays = "";

        public const int DELETE_THUMBNAIL = 1;
        public const int DELETE_ALARMHISTORY = 2;

        public static bool Ext02ConfigFileRead(int mode, out int retentionDays)
        {
            bool ret = false;
            string conf_file = CONF_FILE_NAME;
            string key = PRM_CAMERA_RETENTION_DAYS;
            // This value stays in the out parameter whenever false is returned, including when the
            // value is out of range.
            retentionDays = -31;

            if (mode == DELETE_ALARMHISTORY)
            {
                key = PRM_ALARM_RETENTINO_DAYS;
            }

            string sLine = "";
            char[] delimChars = { '<', '>' };
            System.IO.StreamReader cReader = null;

            try
            {
                // A missing file, or a value that int.Parse rejects, throws into the empty catch,
                // so the method returns false.
                cReader = new System.IO.StreamReader(conf_file);
                while ((sLine = cReader.ReadLine()) != null)
                {
                    // Only a key line whose next line holds <value> is used. Otherwise scanning
                    // resumes after that next line.
                    if (sLine.Contains(key))
                    {
                        Console.WriteLine(sLine);
                        sLine = cReader.ReadLine();
                        if (sLine != null)
                        {
                            if (sLine.Contains("<value>"))
                            {
                                // Splitting on both angle brackets puts the element text at index
                                // 2: "  <value>30</value>" gives "  ", "value", "30", "/value",
                                // "".
                                _retentionDays = sLine.Split(delimChars)[2];
                                int rDays = int.Parse(_retentionDays);
                                if (rDays < Properties.Settings.Default.MIN_RETENTION_DAYS || rDays > Properties.Settings.Default.MAX_RETENTION_DAYS)
                                {
                                    break;
                                }
                                // With a margin m, a value of 30 becomes -(30 + m), so the cutoff
                                // lies m days further back than configured.
                                rDays += Properties.Settings.Default.MARGIN_RETENTINO_DAYS;
                                retentionDays = -rDays;
                                _retentionDays = retentionDays.ToString();
                                ret = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (cReader != null)
                {
                    cReader.Close();
                }
            }

            return ret;
        }
    }
}
