/*
 * Prepares a local PostgreSQL 10 installation under a fixed data folder: it swaps in a supplied
 * postgresql.conf, inserts a client-access line for a subnet into pg_hba.conf, and restarts the
 * Windows service. Both file steps keep the previous file under a .bak name in the same folder.
 * postgreConfigAppend uses ParseAddress to turn the given address into its subnet's .1 address.
 * postgreRestart uses ServiceControl's status code to choose between start and stop-then-start.
 * The class keeps no state apart from its shared instance.
 */
using System;
using System.IO;
using System.Text;
using System.ServiceProcess;

using CydeRio.Utilities.FileUnit;

namespace CydeRio.Utilities.SystemUnit
{
    class InstallStart
    {
        //Private変数
        private static InstallStart instance;

        private const string POSTGRE_CONFIG_FNAME = @"pg_hba.conf";
        private const string POSTGRE_CNFBAK_FNAME = @"pg_hba.bak";
        /// <summary>
        /// Every file path is built by plain concatenation with this folder, so the folder must
        /// keep its trailing slash.
        /// </summary>
        private const string POSTGRE_CONFIG_PATH = @"C:/PostgreSQL/10/data/";

        /// <summary>
        /// Marker in pg_hba.conf; the new host line is written directly after each line that starts
        /// with this text.
        /// </summary>
        private const string POSTGRE_CONFIG_CODE = @"# IPv4 local connections:";
        private const string POSTGRE_CONFIG_ADD1 = @"host    all             all             ";
        private const string POSTGRE_CONFIG_ADD2 = @"/24            md5";

        private const string POSTGRE_PROC_CONFIG_FNAME = @"postgresql.conf";
        private const string POSTGRE_PROC_CBFBAK_FNAME = @"postgresql.bak";

        private const string POSTGRE_SVC_NAME = @"postgresql-x64-10";

        //インスタンス取得
        public static InstallStart Instance
        {
            get
            {
                // Created on first access and reused by every later caller.
                if (instance == null)
                {
                    instance = new InstallStart();
                }
                return instance;
            }
        }
        #region インストール・スタートパート

        /// <summary>
        /// Installs confFile as postgresql.conf. An existing file is first copied to postgresql.bak
        /// so the earlier settings survive; if there is no existing file, the copy is made without
        /// a backup.
        /// </summary>
        public void postgreProcConfigFileCopy(string confFile)
        {
            string targetFile = POSTGRE_CONFIG_PATH + POSTGRE_PROC_CONFIG_FNAME;
            string backupFile = POSTGRE_CONFIG_PATH + POSTGRE_PROC_CBFBAK_FNAME;
            string strCheck = string.Empty;

            //定義ファイルの有無のチェック
            if (FileUtility.Instance.FileExist(targetFile))
            {
                //定義ファイルのバックアップ
                FileUtility.Instance.FileCopy(targetFile, backupFile);

                //定義ファイルの修正
                FileUtility.Instance.FileCopy(confFile, targetFile);
            }
            else
            {
                FileUtility.Instance.FileCopy(confFile, targetFile);
            }
            return;
        }

        /// <summary>
        /// Adds an md5 host rule for the /24 network of ipa. pg_hba.conf is renamed to pg_hba.bak,
        /// and a new pg_hba.conf is then written line by line from that backup.
        /// </summary>
        public void postgreConfigAppend(string ipa)
        {
            string targetFile = POSTGRE_CONFIG_PATH + POSTGRE_CONFIG_FNAME;
            string backupFile = POSTGRE_CONFIG_PATH + POSTGRE_CNFBAK_FNAME;
            string strCheck = string.Empty;
            bool bExecCont = false;

            //定義ファイルの有無のチェック
            if (FileUtility.Instance.FileExist(targetFile))
            {
                //定義ファイルのバックアップ
                if(FileUtility.Instance.FileRename(targetFile, backupFile))
                {
                    // Only a successful rename lets the rewrite below run.
                    bExecCont = true;
                }
                else
                {
                    //何もしない（最終的にの後始末で目的ではないファイルに対して、再リネームをしないため）
                }
            }
            else
            {
                //定義ファイルがないので、重くない（Error）
            }

            //バックアップファイルをバックアップファイル名にリネーム成功したので、
            //そこからターゲットファイルを修正する
            if (bExecCont)
            {
                StreamWriter sw = null;
                StreamReader sr = null;
                try
                {
                    //新ファイルの追加
                    sw = new StreamWriter(targetFile);
                    //現行のバックアップファイル
                    sr = new StreamReader(backupFile, Encoding.UTF8);

                    while (sr.Peek() >= 0)
                    {
                        //現行ファイルの読み込み
                        string str = sr.ReadLine();
                        if (str != null)
                        {
                            //現行ファイルの内容を新ファイルに書込む
                            sw.WriteLine(str);

                            //現行ファイルの文字列チェック
                            if (str.StartsWith(POSTGRE_CONFIG_CODE))
                            {
                                //Hostアドレスを取得
                                byte[] ipBuf = new byte[4];
                                if (ParseAddress.Instance.ipAddressGet(ipa, ref ipBuf))
                                {
                                    //末尾を1とする;(A.B.C.1)
                                    ipBuf[3] = 1; // Set the value

                                    // Convert it back
                                    if (ParseAddress.Instance.ipAddressSet(ipBuf, ref ipa))
                                    {
                                        //"host    all             all             "; + "XX.XX.XX.XX" + "/24            md5";
                                        strCheck = POSTGRE_CONFIG_ADD1 + ipa + POSTGRE_CONFIG_ADD2;

                                        //定義ファイルに文字列を追加
                                        sw.WriteLine(strCheck);
                                    }
                                    else
                                    {
                                        //エラー表示
                                    }
                                }
                            }
                        }
                    }
                    // Reaching this line means the whole file was rewritten, so clearing the flag
                    // skips the rename-back below. An exception jumps past this line and leaves
                    // the flag set.
                    bExecCont = false;
                }
                catch (Exception ex)
                {
                    // 異常発生時は処理終了
                    Console.WriteLine(ex.Message);
                }
                finally
                {
                    //FileStreamを閉じる
                    if (sw != null) sw.Close();
                    // Closing the writer flushes the new file, and both streams are closed before
                    // the rename-back below touches these paths.
                    if (sr != null) sr.Close();
                }
            }
            else
            {
                //ファイルが生成されていないので、重くはない
            }

            //バックアップファイルが存在して元々のファイルを想定したファイル名にもどす
            if(bExecCont)
            {
                // Runs only after the rewrite threw, and moves the backup back toward the original
                // file name.
                FileUtility.Instance.FileRename(backupFile, targetFile);
            }
            return;
        }

        //Postgreの停止・起動
        public void postgreRestart()
        {
            string strSvc = POSTGRE_SVC_NAME;

            //起動中のCheck
            int status = ServiceControl.Instance.ServiceStartCheck(strSvc);
            // Status 0 starts a stopped service, and status 1 stops a running service and then
            // starts it again. Any other code leaves the service as it is.
            switch (status)
            {
                case 0:
                    {//STOP
                        //サーバーの開始
                        ServiceControl.Instance.ServiceStart(strSvc);
                    }
                    break;
                case 1:
                    {//START
                        //サーバーの停止
                        ServiceControl.Instance.ServiceStop(strSvc);

                        //サーバーの開始
                        ServiceControl.Instance.ServiceStart(strSvc);
                    }
                    break;
            }
            return;
        }
        #endregion
    }
}
