/*
 * Generates Windows batch scripts that run PostgreSQL's pg_dump and psql against one of two fixed
 * databases, starts each script and waits for it to finish. PostgreCheck must run first. It turns
 * the configured PostgreSQL executable path into a block of drive and directory change commands,
 * held in strPG_dumpPath. PostgreBackup and PostgreRestore copy that block as the start of every
 * script they write. If the prefix is still empty, both methods run no command and report a
 * missing location instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace ASF900UtilityTool.Utility
{
    class DbManagement
    {
        private static DbManagement instance;

        /// <summary>
        /// Only these two names are accepted by PostgreBackup and PostgreRestore; each picks its
        /// own batch file name, and any other name is refused before a script is written.
        /// </summary>
        private const string BRK_DB_NAME = "BRK";
        private const string OMM_DB_NAME = "OMM";

        /// <summary>
        /// Created on the first read, after which every read returns the same object, so the prefix
        /// built by PostgreCheck carries over to later backup and restore calls.
        /// </summary>
        public static DbManagement Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbManagement();
                }
                return instance;
            }
        }
        #region ローカル変数
        /// <summary>
        /// Batch prefix built by PostgreCheck and copied by both backup and restore; it stays empty
        /// until PostgreCheck has run.
        /// </summary>
        private string strPG_dumpPath = string.Empty;
        private string strInstallLocation = string.Empty;
        private StringBuilder sbPG_dumpPath;
        #endregion ローカル変数

        //----------------------------------
        //----------------------------------
        public bool PostgreCheck()
        {

            // The prefix is rebuilt from the setting on every call, so a changed POSTGRE_EXE_PATH
            // takes effect the next time this runs.
            strPG_dumpPath = string.Empty;
            bool rc = true;


            /***********************************************************/
            /* postgreのパス位置を取得する。                           */
            /***********************************************************/
            sbPG_dumpPath = new StringBuilder();


            //POSTGRE制御ファイルを取得
            strPG_dumpPath = Properties.Settings.Default.POSTGRE_EXE_PATH;

            //POSTGREのドライブ位置を探す
            int pointer = strPG_dumpPath.IndexOf(":\\", 0);
            // Steps past the two characters ':\'. When the setting has no ':\', IndexOf gives -1,
            // so the Substring below gets a length of -1 and throws ArgumentOutOfRangeException to
            // the caller.
            pointer = pointer + 2;


            //POSTGREのドライブ位置
            string DriveLetter = strPG_dumpPath.Substring(0, pointer - 2);
            //POSTGREのパスを探す
            strPG_dumpPath = strPG_dumpPath.Substring(pointer, strPG_dumpPath.Length - pointer);

            System.Text.StringBuilder sbDRLocator
            = new System.Text.StringBuilder(strPG_dumpPath);

            // Each backslash becomes a line break, an empty line and 'cd ', giving every folder
            // its own change-directory line. Example: 'C:\Program Files\PostgreSQL\bin\' leaves
            // 'Program Files\PostgreSQL\bin\' here, which becomes 'Program Files', then 'cd
            // PostgreSQL', then 'cd bin', then a trailing 'cd '.
            sbDRLocator.Replace("\\", "\r\n\r\ncd ");


            // /D lets cd switch drive and folder together, so the first line reads 'cd /D
            // C:\Program Files' in the example above.
            System.Text.StringBuilder sb = new System.Text.StringBuilder("cd /D ");
            sb.Append(DriveLetter);
            sb.Append(":\\");
            sbDRLocator = sb.Append(sbDRLocator);
            // Cuts the trailing 'cd ' left by the final backslash, so the prefix ends with a line
            // break and the appended command starts on its own line; this relies on the setting
            // ending with a backslash.
            sbDRLocator = sbDRLocator.Remove(sbDRLocator.Length - 3, 3);

            sbPG_dumpPath = sbDRLocator;
            strPG_dumpPath = sbDRLocator.ToString();

            return (rc);
        }

        //----------------------------------
        //----------------------------------
        public bool PostgreBackup(string dbName, string savePath, string opcmdmsg)
        {
            // Returns true once the script has been written and its process has exited; the exit
            // code of the process is not read.
            bool rc = false;
            
            string backupOpCmd = string.Empty;
            string batPath = string.Empty;
            try
            {
                if (savePath == string.Empty)
                {
                    LogWrite.Instance.LogWriteData(" -- DB Save file nothing !");
                    return (rc);
                }
                // -Fc asks pg_dump for its custom archive format; otherwise it writes plain SQL
                // text.
                if (Properties.Settings.Default.BACKUP_CUSTOM == true)
                {
                    backupOpCmd = "pg_dump.exe -Fc -U postgres ";
                }
                else
                {
                    backupOpCmd = "pg_dump.exe -U postgres ";
                }

                // opcmdmsg is inserted verbatim as extra pg_dump options, followed by the database
                // name and a '>' redirect whose target is added below. Example: with the custom
                // format off, options '-a' and database BRK, this reads 'pg_dump.exe -U postgres
                // -a BRK> '.
                backupOpCmd += opcmdmsg;
                backupOpCmd = backupOpCmd + " " + dbName + "> ";
                if (dbName == BRK_DB_NAME)
                {
                    // The script is placed in the folder that parentDirectoryGet returns for
                    // savePath, next to the backup file.
                    batPath = FileAccess.Instance.parentDirectoryGet(savePath) + "/BrkDBBackup.bat";
                }
                else if (dbName == OMM_DB_NAME)
                {
                    batPath = FileAccess.Instance.parentDirectoryGet(savePath) + "/OmmDBBackup.bat";
                }
                else
                {
                    LogWrite.Instance.LogWriteData(" -- Backup Database name lleagal !");
                    return (rc);
                }
                // The script file is created, or overwritten, here, before the prefix is checked.
                StreamWriter bw = new StreamWriter(batPath);


                System.Text.StringBuilder backupCMD
                = new System.Text.StringBuilder(strPG_dumpPath);

                if (backupCMD.Length != 0)
                {
                    backupCMD.Append(backupOpCmd);
                    backupCMD.Append("  ");
                    // Quoting keeps a save path that contains spaces as a single redirect target.
                    backupCMD.Append("\"" + savePath + "\"");

                    bw.WriteLine(backupCMD);
                    bw.Dispose();
                    bw.Close();

                    System.Diagnostics.Process backupProc
                    = System.Diagnostics.Process.Start(batPath);

                    // Polls HasExited until the batch process ends, so the calling thread is held
                    // for the whole dump.
                    do
                    {
                    } while (backupProc.HasExited == false);


                    LogWrite.Instance.LogWriteData( dbName + " Successfully Backed up at " + savePath);
                    rc = true;
                }
                else
                {
                    LogWrite.Instance.LogWriteData( dbName + " Please Provide the Location to take Backup!");
                }

            }
            catch (Exception e)
            {
                // Exceptions, such as an unwritable script location, are only written to the
                // console and leave rc false.
                Console.WriteLine("PostgreBackup: " + e.Message);
            }

            return (rc);
        }

        //----------------------------------
        //----------------------------------
        public bool PostgreRestore(string dbName, string tmpPath, string loadPath, string preCmdPath, ref string emsg)
        {
            // Writes and runs a script that optionally feeds preCmdPath into psql and then feeds
            // loadPath into the same database; any problem is returned through emsg with a false
            // result.
            bool rc = false;
            /*************************************************************/
            /* ローカル変数                                                */
            /*************************************************************/

            string batPath = string.Empty;


            /*************************************************************/
            /*                                                           */
            /*                       メイン処理                          */
            /*                                                           */
            /*************************************************************/

            try
            {
                if (loadPath == string.Empty)
                {
                    emsg =  "Load file nothing !";
                    return (rc);
                }

                string preSql = string.Empty;

                if (preCmdPath != string.Empty)
                {
                    // When preCmdPath is empty, preSql stays empty and the script has an empty
                    // line before the load command.
                    preSql = "psql -U postgres " + dbName + " < \"" + preCmdPath + "\"";
                }

                string loadSql = "psql -U postgres " + dbName + " < ";

                if (dbName == BRK_DB_NAME)
                {
                    // Unlike backup, the script goes into the caller-given tmpPath, not beside the
                    // data file.
                    batPath = tmpPath + "/BrkDBRestore.bat";
                }
                else if (dbName == OMM_DB_NAME)
                {
                    batPath = tmpPath + "/OmmDBRestore.bat";
                }
                else
                {
                    emsg = "Restore Database Name illeagal(" + dbName + ")!";
                    return (rc);
                }

                if (dbName != "")
                {
                    StreamWriter bw = new StreamWriter(batPath);


                    System.Text.StringBuilder backupCMD
                    = new System.Text.StringBuilder(strPG_dumpPath);

                    if (backupCMD.Length != 0)
                    {
                        // The script becomes the prefix, the optional pre-command line, a line
                        // break, then for example: psql -U postgres OMM <  "D:\data\omm.sql".
                        backupCMD.Append(preSql);
                        backupCMD.Append("\r\n");
                        backupCMD.Append(loadSql);
                        backupCMD.Append(" ");
                        backupCMD.Append("\"" + loadPath + "\"");

                        bw.WriteLine(backupCMD);
                        bw.Dispose();
                        bw.Close();




                        System.Diagnostics.Process backupProc
                        = System.Diagnostics.Process.Start(batPath);

                        do
                        {
                        } while (backupProc.HasExited == false);

                        // Unless RESTORESQL_SAVE is set, the loaded file is deleted after psql
                        // exits, so restoring again from the same loadPath needs a fresh copy.
                        if (Properties.Settings.Default.RESTORESQL_SAVE == false)
                        {
                            FileAccess.Instance.fileDelete(loadPath);
                        }
                        rc = true;
                    }
                    else
                    {
                        emsg =  "Save Directory nothing.";
                    }

                }
                else
                {
                    emsg = "DB name nothing.";

                }
            }
            catch (Exception e)
            {
                // Any exception is reported through emsg, prefixed with the database name, and rc
                // stays false.
                emsg = dbName + "(Restore):" + e.Message;
            }
            return (rc);

        }
    }
}
