/*
 * Console batch that writes directory-removal commands for old image folders instead of deleting
 * them itself. Main validates the arguments (a day offset and an optional mode), picks the output
 * batch name, takes the alarm-history offset from the config file, asks GetImageDir for the top
 * directory and recomputes the date slice offsets from that directory's length. searchTargetDir
 * then walks six levels below it and appends "rd /S /Q" lines to the batch file in the working
 * directory. DEL_TERM and the OFFSET fields are static state that Main sets before the walk reads
 * them.
 */
using System;
using log4net;
using System.IO;

namespace asf900ImgGC
{
    class Program
    {
        /// <summary>
        /// These are the positions of the year, mon, hour and min slices relative to the date
        /// start. The date start lies BASE_DATE_OFFSET characters past the end of the top directory
        /// path.
        /// </summary>
        private const int BASE_OFFSET_YEAR = 0;
        private const int BASE_OFFSET_MON = 5;
        private const int BASE_OFFSET_HOUR = 8;
        private const int BASE_OFFSET_MIN = 11;
        private const int BASE_DATE_OFFSET = 16;

        /// <summary>
        /// Passed straight to AddDays, so a negative count puts the cutoff in the past. Main
        /// overwrites it from args[0] or, for alarm history, from the config file.
        /// </summary>
        private static int DEL_TERM = -365;
        private static string IMG_TOP_DIR = "C:\\ASF900\\img\\thumbnail";
        private static string IMG_FILE_GC_BAT = "img_filegc.bat";
        private static string ALARM_IMG_TOP_DIR = "C:\\ASF900\\img\\alarmHistory";
        private static string ALARM_IMG_FILE_GC_BAT = "alarm_filegc.bat";
        /// <summary>
        /// The default thumbnail path is 23 characters; adding 16 gives 39, the same formula Main
        /// applies to the actual directory.
        /// </summary>
        private static int DATE_TOP_POS = 39;
        private static int OFFSET_YEAR = DATE_TOP_POS;
        private static int OFFSET_MON = DATE_TOP_POS + BASE_OFFSET_MON;
        private static int OFFSET_HOUR = DATE_TOP_POS + BASE_OFFSET_HOUR;
        private static int OFFSET_MIN = DATE_TOP_POS + BASE_OFFSET_MIN;

        private static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        static void Main(string[] args)
        {
            int mode = GetConfigData.DELETE_THUMBNAIL;
            string msg = Properties.Resources.LOGMSG0001;
            logger.Debug(msg);

            if (args.Length < 1)
            {
                logger.Error(Properties.Resources.LOGMSG0003);
                logger.Debug(Properties.Resources.LOGMSG0002);
                return;
            }
            else if (args.Length < 2)
            {
                mode = GetConfigData.DELETE_THUMBNAIL;
                if (!Int32.TryParse(args[0], out DEL_TERM))
                {
                    msg = Properties.Resources.LOGMSG0004;
                    msg = msg.Replace("%1%", args[0].ToString());
                    msg = msg.Replace("%2%", "--");
                    logger.Error(msg);
                    logger.Debug(Properties.Resources.LOGMSG0002);
                    return;
                }
            }
            else
            {
                if (!Int32.TryParse(args[0], out DEL_TERM))
                {
                    msg = Properties.Resources.LOGMSG0004;
                    msg = msg.Replace("%1%", args[0].ToString());
                    msg = msg.Replace("%2%", args[1].ToString());
                    logger.Error(msg);
                    logger.Debug(Properties.Resources.LOGMSG0002);
                    return;
                }
                // A second argument must parse to 1 or 2. The first argument must still parse even
                // in alarm mode, where its value is replaced later.
                if (Int32.TryParse(args[1], out mode))
                {
                    if (mode != GetConfigData.DELETE_THUMBNAIL && mode != GetConfigData.DELETE_ALARMHISTORY)
                    {
                        msg = Properties.Resources.LOGMSG0004;
                        msg = msg.Replace("%1%", args[0].ToString());
                        msg = msg.Replace("%2%", args[1].ToString());
                        logger.Error(msg);
                        logger.Debug(Properties.Resources.LOGMSG0002);
                        return;
                    }
                }
                else
                {
                    msg = Properties.Resources.LOGMSG0004;
                    msg = msg.Replace("%1%", args[0].ToString());
                    msg = msg.Replace("%2%", args[1].ToString());
                    logger.Debug(msg);
                    logger.Debug(Properties.Resources.LOGMSG0002);
                    return;
                }
            }

            string outfile_name = IMG_FILE_GC_BAT;
            switch (mode)
            {
                case GetConfigData.DELETE_THUMBNAIL:
                    outfile_name = IMG_FILE_GC_BAT;
                    break;
                case GetConfigData.DELETE_ALARMHISTORY:
                    // Alarm mode takes its offset from the config file; a missing, unparsable or
                    // out-of-range entry ends the run.
                    if (!GetConfigData.Ext02ConfigFileRead(mode, out DEL_TERM))
                    {
                        logger.Debug(Properties.Resources.LOGMSG0002);
                        return;
                    }
                    outfile_name = ALARM_IMG_FILE_GC_BAT;
                    break;
                default:
                    logger.Debug(Properties.Resources.LOGMSG0002);
                    return;
            }

            string top_dir_name = "";
            if (!GetImageDir.GetImagePath(mode, out top_dir_name, logger))
            {
                logger.Debug(Properties.Resources.LOGMSG0002);
                return;
            }

            DirectoryInfo dTopDir = new DirectoryInfo(top_dir_name);
            if (!dTopDir.Exists)
            {
                logger.Info(top_dir_name + " is not found.");
                return;
            }

            // With a 23-character top path, the year slice starts at index 39, mon at 44, hour at
            // 47 and min at 50.
            DATE_TOP_POS = top_dir_name.Length + BASE_DATE_OFFSET;
            OFFSET_YEAR = DATE_TOP_POS;
            OFFSET_MON = DATE_TOP_POS + BASE_OFFSET_MON;
            OFFSET_HOUR = DATE_TOP_POS + BASE_OFFSET_HOUR;
            OFFSET_MIN = DATE_TOP_POS + BASE_OFFSET_MIN;

            searchTargetDir(dTopDir, 0, outfile_name);

            return;

        }

        /// <summary>
        /// Returns the number of subdirectories for levels 4 to 6, and -1 for levels 0 to 3 or on
        /// error. A caller writes an rd line for a child only when that child returns 0, so only
        /// empty directories at depths 4 to 6 are removed whole, and depths 1 to 3 are never
        /// listed. Counts come from the disk before any command runs, so a folder emptied by this
        /// run's lines is caught only by a later run.
        /// </summary>
        private static long searchTargetDir(DirectoryInfo targetDir, int level, string img_file)
        {
            if (level > 6)
            {
                return -1;
            }
            try
            {
                DirectoryInfo[] dirs1 = targetDir.GetDirectories();
                long cnt = 0;
                if (level != 6)
                {
                    foreach (DirectoryInfo d in dirs1)
                    {
                        cnt++;
                        if (searchTargetDir(d, level + 1, img_file) == 0)
                        {
                            // Each removal opens the batch file in append mode and closes it
                            // again, so lines from both branches accumulate in one file.
                            StreamWriter cWriter_in = new StreamWriter(img_file, true);
                            Console.WriteLine(d.FullName);
                            // The path is quoted only when it contains a space or one of & ( ) ^ ,
                            // ; =, characters that cmd would otherwise split on or interpret.
                            cWriter_in.WriteLine("rd /S /Q " + (d.FullName.IndexOfAny(" &()^,;=".ToCharArray()) < 0 ? d.FullName : "\"" + d.FullName + "\""));
                            cWriter_in.Flush();
                            cWriter_in.Close();
                        }
                    }
                }
                else
                {
                    // The cutoff is taken from UTC now and reduced to yyyyMMddHH digits as an int,
                    // so it can be compared numerically.
                    DateTime lastdate = DateTime.UtcNow.AddDays(DEL_TERM);
                    string checkd = lastdate.ToString("yyyyMMddHH");
                    int id = Int32.Parse(checkd);
                    try
                    {
                        using (StreamWriter cWriter_in = new StreamWriter(img_file, true))
                        {
                        foreach (DirectoryInfo d in dirs1)
                        {
                            cnt++;
                            if (level == 6)
                            {
                                // Four slices of the child's full path form a ten-digit stamp to
                                // compare with the cutoff. A path too short for these slices
                                // throws into the catch below, and this directory's remaining
                                // children are skipped.
                                String dt = d.FullName.Substring(OFFSET_YEAR, 4) +
                                            d.FullName.Substring(OFFSET_MON, 2) +
                                            d.FullName.Substring(OFFSET_HOUR, 2) +
                                            d.FullName.Substring(OFFSET_MIN, 2);
                                int tmpd = 0;
                                // Non-numeric stamps are skipped, and only stamps strictly below
                                // the cutoff are listed, so a folder stamped exactly at the cutoff
                                // value stays.
                                if ((Int32.TryParse(dt, out tmpd)) && (id > tmpd))
                                {
                                    Console.WriteLine(d.FullName);
                                    cWriter_in.WriteLine("rd /S /Q " + (d.FullName.IndexOfAny(" &()^,;=".ToCharArray()) < 0 ? d.FullName : "\"" + d.FullName + "\""));
                                    cWriter_in.Flush();
                                }
                            }
                        }
                        cWriter_in.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        string msg = "searchTargetDir: " + ex.Message;
                        logger.Error(msg);
                    }
                }
                if (level > 3) return cnt;
            }
            catch (Exception ex)
            {
                string msg = "searchTargetDir: " + ex.Message;
                logger.Error(msg);
            }

            return -1;
        }
    }
}
