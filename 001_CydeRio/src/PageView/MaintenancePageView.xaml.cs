/*
 * Shows the state of up to ten Windows services and starts or stops them, either all of them or
 * one, in a configurable order. procNameSet reads service names, a display-mode flag and start and
 * stop sequences from a text file into the fields. procStatusSet and its ten per-row helpers query
 * each service, and for some tasks a status key in a local Redis database, to fill the status
 * labels. The Start and Stop buttons pass a sequence to a worker thread and then block on a modal
 * wait window. The worker starts or stops the services, calls SchTaskControl for companion tasks,
 * refreshes the labels through Dispatcher.Invoke and finally closes the window.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Windows;
using System.Windows.Controls;

using System.ServiceProcess;

using System.Threading;

using TeamDev.Redis;

using CydeRio.SubWindows;
using CydeRio.Utilities;
using CydeRio.Utilities.FileUnit;
using CydeRio.Utilities.SystemUnit;
using ASF900UtilityTool.Utility.ProcessUnit;
using CydeRio.Properties;

namespace CydeRio.PageView
{
    /// <summary>
    /// MaintenancePageView.xaml の相互作用ロジック
    /// </summary>
    public partial class MaintenancePageView : UserControl
    {
        #region 定数/変数
        /// <summary>
        /// The path is relative, so the settings file is looked up in the process's current working
        /// directory, which need not be the folder of the executable.
        /// </summary>
        const string FACE_PROC_FILE_PATH = "./";
        const string FACE_PROC_FILE_NAME = "faceProcname.txt";
        /// <summary>
        /// Keys read from that file. A value line has the form Key=value, and its value goes
        /// through Utility.Instance.quoteDelBuf before use. ProcIndCtrl=1 switches the page to
        /// per-process radio buttons.
        /// </summary>
        const string PROC_IND_CTRL = "ProcIndCtrl";
        const string PROG1_NAME = "Prog1Name";
        const string PROC1_NAME = "Proc1Name";
        const string PROC2_NAME = "Proc2Name";
        const string PROC3_NAME = "Proc3Name";
        const string PROC4_NAME = "Proc4Name";
        const string PROC5_NAME = "Proc5Name";
        const string PROC6_NAME = "Proc6Name";
        const string PROC7_NAME = "Proc7Name";
        const string PROC8_NAME = "Proc8Name";
        const string PROC9_NAME = "Proc9Name";
        const string PROC10_NAME = "Proc10Name";
        /// <summary>
        /// A line starting with ProcStartSeq or ProcStopSeq opens a sequence block. Each following
        /// line holds one process number, until a line starting with END closes the block. These
        /// keys are matched without "=", so any line that merely begins with the word opens a
        /// block.
        /// </summary>
        const string PROC_STARTSEQ_CTRL = "ProcStartSeq";
        const string PROC_STOPSEQ_CTRL = "ProcStopSeq";
        const string PROC_SEQEND_CTRL = "END";

        /// <summary>
        /// Set only by procNameSet from ProcIndCtrl. The constructor reads it right afterwards to
        /// choose radio buttons (true) or plain labels (false).
        /// </summary>
        bool bIndCtrl = false;

        /// <summary>
        /// Selection codes that the radio buttons write to selProc. 0 means the whole sequence. 1
        /// to 10 are process numbers, and a process number indexes strProcName at number minus one.
        /// </summary>
        const int SEL_PROC_ALL = 0;
        const int SEL_PROC1 = 1;
        const int SEL_PROC2 = 2;
        const int SEL_PROC3 = 3;
        const int SEL_PROC4 = 4;
        const int SEL_PROC5 = 5;
        const int SEL_PROC6 = 6;
        const int SEL_PROC7 = 7;
        const int SEL_PROC8 = 8;
        const int SEL_PROC9 = 9;
        const int SEL_PROC10 = 10;
        /// <summary>
        /// Holds the current radio selection. As an int field it starts at 0, so a run with no
        /// radio button checked covers all processes.
        /// </summary>
        int selProc;
        /// <summary>
        /// StartProcSub and StopProcSub copy selProc into this field before the worker starts. The
        /// worker reads it once to choose its range, then reuses it for the number of the process
        /// it is handling.
        /// </summary>
        int iDoProcess = -1;                 // 操作中プロセス
        const int KIND_STARTING = 1;
        const int KIND_STOPPING = 0;
        /// <summary>
        /// Upper bound of the sequence loop in an all-process run. It has to match the ten-element
        /// length of the name and sequence arrays.
        /// </summary>
        const short MAX_PROCESS_NUM = 10;   // 管理対象プロセス
        /// <summary>
        /// Service names by slot, where the index is the process number minus one. The resource
        /// strings are defaults, and procNameSet replaces any entry the file supplies. The same
        /// names are passed to ServiceController and compared with the *_TASK settings.
        /// </summary>
        string[] strProcName = new string[]
        {
              Properties.Resources.msg9005
            , Properties.Resources.msg9006
            , Properties.Resources.msg9007
            , Properties.Resources.msg9008
            , Properties.Resources.msg9009
            , Properties.Resources.msg9010
            , Properties.Resources.msg9011
            , Properties.Resources.msg9012
            , Properties.Resources.msg9013
            , Properties.Resources.msg9014
        };

        /// <summary>
        /// 起動順設定用
        /// </summary>
        short[] iStartSeq = new short[]
        {
         1
        ,2
        ,3
        ,4
        ,5
        ,6
        ,7
        ,8
        ,9
        ,10
        };

        /// <summary>
        /// 停止順設定用
        /// </summary>
        short[] iStopSeq = new short[]
        {
         10
        ,9
        ,8
        ,7
        ,6
        ,5
        ,4
        ,3
        ,2
        ,1
        };

        // どれだけ管理対象プロセスが有効にするか（0=無効，1=有効）
        short[] iAvailable = new short[]
        {
         1
        ,1
        ,1
        ,1
        ,1
        ,1
        ,1
        ,1
        ,1
        ,1
        };

        /// <summary>
        /// Error text from the HTTP server port check in processStart. It is written on the worker
        /// thread, shown in tbkLog by waitDispOff and cleared before each run by
        /// logInformationClear.
        /// </summary>
        private string httpErrMsg = "";

        /// <summary>
        /// Holds the worker that runs StartProcExe or StopProcExe. The field is cleared once the
        /// modal wait window has closed.
        /// </summary>
        Thread thread = null;
        /// <summary>
        /// Modal wait window, created on the UI thread by waitDispOn and closed by waitDispOff.
        /// While it is open, the button click handler stays blocked.
        /// </summary>
        ProcessMessageWindow MessageProc = null;

        /// <summary>
        /// Parameterless signature used to run procStatusSet and waitDispOff on the UI thread
        /// through Dispatcher.Invoke.
        /// </summary>
        delegate void messageDelegate();

        /// <summary>
        /// processStart resets this text for each service, then appends the service name and an
        /// outcome phrase.
        /// </summary>
        private string memo = string.Empty;
        /// <summary>
        /// Shared out slot for processStatusMessageGet in the per-row helpers. Each helper
        /// overwrites it and copies it to its label at once. Those helpers run on the UI thread,
        /// even when the worker triggers them.
        /// </summary>
        private string msg = Properties.Resources.msg9003;
        private string notmsg = Properties.Resources.msg9003;
        private string runmsg = Properties.Resources.msg9001;
        private string stopmsg = Properties.Resources.msg9002;

        /// <summary>
        /// When true, the status helpers collapse any row whose service cannot be queried. When
        /// false, such rows keep the visibility they already had.
        /// </summary>
        private bool chkInstall = Settings.Default.NOT_INSTALL_CHECK;
        #endregion

        #region メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MaintenancePageView()
        {
            // Creates the named controls that the rest of the constructor uses, so it has to run
            // first.
            InitializeComponent();
            // Must run before the branch below, because it sets bIndCtrl and the names shown on
            // the radio buttons and labels.
            procNameSet();      // プロセス名設定
            if (bIndCtrl)
            {
                // Per-process mode: radio buttons replace the labels, so one service can be chosen
                // for start or stop.
                rbtnProcessDisp(true);          // ラジオボタン表示
                lblProcessDisp(false);          // プロセス名ラベル非表示
            }
            else
            {
                rbtnProcessDisp(false);         // ラジオボタン非表示
                lblProcessDisp(true);           // プロセス名ラベル表示
            }
            // Runs after the mode switch. For each row it also sets the radio button and status
            // label visibility from the service state, so it can change what the branch above set.
            procStatusSet();    // プロセス起動状態取得
            btnProcStart.Focus();
        }

        /// <summary>
        /// 言語変更
        /// </summary>
        /// <param name="selLang">0:日本語 1:英語</param>
        public void MaintenancePageLanguage(int selLang)
        {
            // プロセス制御
            LblProcessControl.Content = LangManager.Instance.GetMessage(LangMID.M60010001);
            // 起動
            btnProcStart.Content = LangManager.Instance.GetMessage(LangMID.M10012010);
            // 停止
            btnProcStop.Content = LangManager.Instance.GetMessage(LangMID.M10012011);
            // 全プロセス
            rbtnAllProc.Content = LangManager.Instance.GetMessage(LangMID.M60010005);
            // プロセス確認
            btnProcCheck.Content = LangManager.Instance.GetMessage(LangMID.M10012016);

            // Re-queries every service so the status labels are rebuilt with LangManager messages
            // in the newly chosen language.
            procStatusSet();    // プロセス起動状態取得
        }

        /// <summary>
        /// プロセス選択ラジオボタン表示変更
        /// </summary>
        /// <param name="status">[in] FALSE:非表示 TRUE:表示</param>
        private void rbtnProcessDisp(bool status)
        {
            // Collapsed, unlike Hidden, takes no layout space. The constructor calls this with the
            // opposite value from lblProcessDisp, so each row shows either a radio button or a
            // label.
            if (status)
            {
                rbtnProc1.Visibility = Visibility.Visible;
                rbtnProc2.Visibility = Visibility.Visible;
                rbtnProc3.Visibility = Visibility.Visible;
                rbtnProc4.Visibility = Visibility.Visible;
                rbtnProc5.Visibility = Visibility.Visible;
                rbtnProc6.Visibility = Visibility.Visible;
                rbtnProc7.Visibility = Visibility.Visible;
                rbtnProc8.Visibility = Visibility.Visible;
                rbtnProc9.Visibility = Visibility.Visible;
                rbtnProc10.Visibility = Visibility.Visible;
            }
            else
            {
                rbtnProc1.Visibility = Visibility.Collapsed;
                rbtnProc2.Visibility = Visibility.Collapsed;
                rbtnProc3.Visibility = Visibility.Collapsed;
                rbtnProc4.Visibility = Visibility.Collapsed;
                rbtnProc5.Visibility = Visibility.Collapsed;
                rbtnProc6.Visibility = Visibility.Collapsed;
                rbtnProc7.Visibility = Visibility.Collapsed;
                rbtnProc8.Visibility = Visibility.Collapsed;
                rbtnProc9.Visibility = Visibility.Collapsed;
                rbtnProc10.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// プロセス名ラベル表示変更
        /// </summary>
        /// <param name="status">[in] FALSE:非表示 TRUE:表示</param>
        private void lblProcessDisp(bool status)
        {
            // Counterpart of rbtnProcessDisp for the read-only name labels that are used when
            // per-process control is off.
            if (status)
            {
                lblProc1.Visibility = Visibility.Visible;
                lblProc2.Visibility = Visibility.Visible;
                lblProc3.Visibility = Visibility.Visible;
                lblProc4.Visibility = Visibility.Visible;
                lblProc5.Visibility = Visibility.Visible;
                lblProc6.Visibility = Visibility.Visible;
                lblProc7.Visibility = Visibility.Visible;
                lblProc8.Visibility = Visibility.Visible;
                lblProc9.Visibility = Visibility.Visible;
                lblProc10.Visibility = Visibility.Visible;
            }
            else
            {
                lblProc1.Visibility = Visibility.Collapsed;
                lblProc2.Visibility = Visibility.Collapsed;
                lblProc3.Visibility = Visibility.Collapsed;
                lblProc4.Visibility = Visibility.Collapsed;
                lblProc5.Visibility = Visibility.Collapsed;
                lblProc6.Visibility = Visibility.Collapsed;
                lblProc7.Visibility = Visibility.Collapsed;
                lblProc8.Visibility = Visibility.Collapsed;
                lblProc9.Visibility = Visibility.Collapsed;
                lblProc10.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 文字列から引用符2個を除去
        /// 引用符1個を2個に変換していることが前提
        /// </summary>
        /// <param name="buf">[in]変換元文字列</param>
        /// <returns>変換後文字列</returns>
        private string ProcQuoteDelBuf(string buf)
        {
            // Drops the first and last characters without checking that they are quotes. The input
            // must be longer than 2 characters: the four-character text "ab" in quotes gives ab,
            // and a text of 2 characters or fewer gives an empty string.
            int len = buf.Length;
            string chgBuf = string.Empty;
            if (len > 2)
            {
                chgBuf = buf.Substring(1, len - 2);         // 前後の引用符は必ず付加されていることが前提
            }

            return chgBuf;
        }

        /// <summary>
        /// プロセス名設定
        /// </summary>
        private void procNameSet()
        {
            // Declared outside the try so that the finally block can close the file even when
            // parsing throws partway through.
            StreamReader targetFile = null;
            try
            {
                // Parser state: 0 while reading key lines, 1 inside a start-sequence block, 2
                // inside a stop-sequence block.
                short sts = 0;
                // Scratch buffers of ten entries, with SEL_PROC10 used as the length. Sequence
                // lines fill them in file order. Only a closing END copies a buffer over iStartSeq
                // or iStopSeq, so an unclosed block leaves the defaults in place.
                short[] wStartSeq = new short[SEL_PROC10];
                short[] wStopSeq = new short[SEL_PROC10];
                short startCnt = 0;
                short stopCnt = 0;

                // Slots that the file does not fill stay 0, and the worker loops skip zeros. For
                // example, a block listing 3, 1, END gives 3, 1 and then eight zeros.
                for (int i = 0; i < SEL_PROC10; i++)
                {
                    wStartSeq[i] = 0;
                    wStopSeq[i] = 0;
                }
                // A missing file throws here and the catch logs it. The fields then keep their
                // defaults: resource names, start order 1 to 10, stop order 10 to 1 and
                // per-process mode off.
                targetFile = new StreamReader(FACE_PROC_FILE_PATH + FACE_PROC_FILE_NAME, System.Text.Encoding.UTF8);           // プロセス名設定ファイル
                // Peek returns -1 at the end of the stream, so the loop stops after the last line.
                while (targetFile.Peek() >= 0)
                {
                    string lineBuf = targetFile.ReadLine();
                    if (lineBuf != null)
                    {
                        switch (sts)
                        {
                            case 0:
                                // プロセス名読み込み
                                if (lineBuf.StartsWith(PROC_IND_CTRL + "="))
                                {
                                    // Only the exact value 1, after quote removal, turns on
                                    // per-process mode. Any other value turns it off.
                                    string indCtrl = Utility.Instance.quoteDelBuf(lineBuf.Substring(PROC_IND_CTRL.Length + 1));
                                    if (indCtrl == "1")
                                        bIndCtrl = true;
                                    else
                                        bIndCtrl = false;
                                }
                                else if (lineBuf.StartsWith(PROC1_NAME + "="))
                                {
                                    // Substring skips the key and its '=' and leaves the raw
                                    // value. For Proc1Name="X", the value is the quoted X, which
                                    // quoteDelBuf reduces to X.
                                    strProcName[0] = Utility.Instance.quoteDelBuf(lineBuf.Substring(PROC1_NAME.Length + 1));
                                }
                                else if (lineBuf.StartsWith(PROC2_NAME + "="))
                                {
                                    strProcName[1] = Utility.Instance.quoteDelBuf(lineBuf.Substring(PROC2_NAME.Length + 1));
                                }
                                else if (lineBuf.StartsWith(PROC3_NAME + "="))
                                {
                                    strProcName[2] = Utility.Instance.quoteDelBuf(lineBuf.Substring(PROC3_NAME.Length + 1));
                                }
                                else if (lineBuf.StartsWith(PROC4_NAME + "="))
                                {
                                    strProcName[3] = Utility.Instance.quoteDelBuf(lineBuf.Substring(PROC4_NAME.Length + 1));
                                }
                                else if (lineBuf.StartsWith(PROC5_NAME + "="))
                                {
                                    strProcName[4] = Utility.Instance.quoteDelBuf(lineBuf.Substring(PROC5_NAME.Length + 1));
                                }
                                else if (lineBuf.StartsWith(PROC6_NAME + "="))
                                {
                                    strProcName[5] = Utility.Instance.quoteDelBuf(lineBuf.Substring(PROC6_NAME.Length + 1));
                                }
                                else if (lineBuf.StartsWith(PROC7_NAME + "="))
                                {
                                    strProcName[6] = Utility.Instance.quoteDelBuf(lineBuf.Substring(PROC7_NAME.Length + 1));
                                }
                                else if (lineBuf.StartsWith(PROC8_NAME + "="))
                                {
                                    strProcName[7] = Utility.Instance.quoteDelBuf(lineBuf.Substring(PROC8_NAME.Length + 1));
                                }
                                else if (lineBuf.StartsWith(PROC9_NAME + "="))
                                {
                                    strProcName[8] = Utility.Instance.quoteDelBuf(lineBuf.Substring(PROC9_NAME.Length + 1));
                                }
                                else if (lineBuf.StartsWith(PROC10_NAME + "="))
                                {
                                    strProcName[9] = Utility.Instance.quoteDelBuf(lineBuf.Substring(PROC10_NAME.Length + 1));
                                }
                                else if (lineBuf.StartsWith(PROC_STARTSEQ_CTRL))
                                {
                                    // Opening a block does not reset startCnt or the buffer. A
                                    // second ProcStartSeq block therefore continues after the
                                    // entries of the first one.
                                    sts = 1;
                                }
                                else if (lineBuf.StartsWith(PROC_STOPSEQ_CTRL))
                                {
                                    sts = 2;
                                }
                                break;

                            case 1:
                                // 起動順読み込み
                                if (lineBuf.StartsWith(PROC_SEQEND_CTRL))
                                {
                                    // END行ならば起動順設定
                                    short csl = 0;
                                    // Copies all ten buffer entries. Positions listed in the file
                                    // replace the defaults and every other position becomes 0.
                                    foreach (short wP in wStartSeq)
                                    {
                                        iStartSeq[csl] = wP;
                                        csl++;
                                    }
                                    // Returns to key lines, so name keys and further blocks after
                                    // END are still read.
                                    sts = 0;
                                }
                                else
                                {
                                    // Substring(0) takes the whole line. Convert.ToInt16 must
                                    // succeed after quote handling. Otherwise the exception ends
                                    // parsing, and any block not yet closed by END keeps its
                                    // defaults.
                                    string wBuf = Utility.Instance.quoteDelBuf(lineBuf.Substring(0));
                                    wStartSeq[startCnt] = Convert.ToInt16(wBuf);
                                    // An eleventh entry indexes past the ten-element buffer and
                                    // throws, which also ends parsing through the catch.
                                    startCnt++;
                                }
                                break;

                            case 2:
                                // 停止順読み込み
                                if (lineBuf.StartsWith(PROC_SEQEND_CTRL))
                                {
                                    // END行ならば停止順設定
                                    short csl = 0;
                                    // Same copy step as the start block, applied to the stop
                                    // order.
                                    foreach (short wP in wStopSeq)
                                    {
                                        iStopSeq[csl] = wP;
                                        csl++;
                                    }
                                    sts = 0;
                                }
                                else
                                {
                                    string wBuf = Utility.Instance.quoteDelBuf(lineBuf.Substring(0));
                                    // Same parsing rules as the start block: an entry must be
                                    // numeric, and there can be at most ten entries in total.
                                    wStopSeq[stopCnt] = Convert.ToInt16(wBuf);
                                    stopCnt++;
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors go only to the console. The page still opens with whatever was read
                // before the failure.
                Console.WriteLine("procNameSet:" + e.Message);
            }
            finally
            {
                // Runs on success and on failure, so the controls show the current strProcName
                // entries, whether they came from the file or the defaults.
                if (targetFile != null)
                {
                    targetFile.Close();                             // プロセス名設定ファイルクローズ
                }

                rbtnProc1.Content = strProcName[0];                 // ラジオボタン表示
                rbtnProc2.Content = strProcName[1];
                rbtnProc3.Content = strProcName[2];
                rbtnProc4.Content = strProcName[3];
                rbtnProc5.Content = strProcName[4];
                rbtnProc6.Content = strProcName[5];
                rbtnProc7.Content = strProcName[6];
                rbtnProc8.Content = strProcName[7];
                rbtnProc9.Content = strProcName[8];
                rbtnProc10.Content = strProcName[9];

                lblProc1.Content = strProcName[0];                  // ラベル表示
                lblProc2.Content = strProcName[1];
                lblProc3.Content = strProcName[2];
                lblProc4.Content = strProcName[3];
                lblProc5.Content = strProcName[4];
                lblProc6.Content = strProcName[5];
                lblProc7.Content = strProcName[6];
                lblProc8.Content = strProcName[7];
                lblProc9.Content = strProcName[8];
                lblProc10.Content = strProcName[9];
            }
        }

        /// <summary>
        /// プロセス起動状態取得
        /// </summary>
        public void procStatusSet()
        {
            // Refreshes the ten rows in slot order. It is called by the constructor, the Loaded
            // handler, the check button and a language change, and by the worker threads through
            // Dispatcher.Invoke.
            proc1StatusSet();
            proc2StatusSet();
            proc3StatusSet();
            proc4StatusSet();
            proc5StatusSet();
            proc6StatusSet();
            proc7StatusSet();
            proc8StatusSet();
            proc9StatusSet();
            proc10StatusSet();
        }

        /// <summary>
        /// プロセス１起動状態取得
        /// </summary>
        private void proc1StatusSet()
        {
            // The label text is set whether or not the query succeeded. A service that is not
            // found shows the fallback message that processStatusMessageGet set before the query
            // failed.
            bool wRc = processStatusMessageGet(strProcName[0], ref msg);
            lblProc1Status.Content = msg;
            if (!wRc)
            {
                // A failed query collapses the row only when chkInstall is set. A found service
                // makes its status label and radio button visible, whatever rbtnProcessDisp set
                // earlier.
                if (chkInstall)
                {
                    lblProc1Status.Visibility = Visibility.Collapsed;
                    rbtnProc1.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                lblProc1Status.Visibility = Visibility.Visible;
                rbtnProc1.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// プロセス２起動状態取得
        /// </summary>
        private void proc2StatusSet()
        {
            // Same pattern as slot 1, for slot 2.
            bool wRc = processStatusMessageGet(strProcName[1], ref msg);
            lblProc2Status.Content = msg;
            if (!wRc)
            {
                if (chkInstall)
                {
                    lblProc2Status.Visibility = Visibility.Collapsed;
                    rbtnProc2.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                lblProc2Status.Visibility = Visibility.Visible;
                rbtnProc2.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// プロセス３起動状態取得
        /// </summary>
        private void proc3StatusSet()
        {
            // Same pattern as slot 1, for slot 3.
            bool wRc = processStatusMessageGet(strProcName[2], ref msg);
            lblProc3Status.Content = msg;
            if (!wRc)
            {
                if (chkInstall)
                {
                    lblProc3Status.Visibility = Visibility.Collapsed;
                    rbtnProc3.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                lblProc3Status.Visibility = Visibility.Visible;
                rbtnProc3.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// プロセス４起動状態取得
        /// </summary>
        private void proc4StatusSet()
        {
            // Same pattern as slot 1, for slot 4.
            bool wRc = processStatusMessageGet(strProcName[3], ref msg);
            lblProc4Status.Content = msg;
            if (!wRc)
            {
                if (chkInstall)
                {
                    lblProc4Status.Visibility = Visibility.Collapsed;
                    rbtnProc4.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                lblProc4Status.Visibility = Visibility.Visible;
                rbtnProc4.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// プロセス５起動状態取得
        /// </summary>
        private void proc5StatusSet()
        {
            // Same pattern as slot 1, for slot 5.
            bool wRc = processStatusMessageGet(strProcName[4], ref msg);
            lblProc5Status.Content = msg;
            if (!wRc)
            {
                if (chkInstall)
                {
                    lblProc5Status.Visibility = Visibility.Collapsed;
                    rbtnProc5.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                lblProc5Status.Visibility = Visibility.Visible;
                rbtnProc5.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// プロセス６起動状態取得
        /// </summary>
        private void proc6StatusSet()
        {
            // Same pattern as slot 1, for slot 6.
            bool wRc = processStatusMessageGet(strProcName[5], ref msg);
            lblProc6Status.Content = msg;
            if (!wRc)
            {
                if (chkInstall)
                {
                    lblProc6Status.Visibility = Visibility.Collapsed;
                    rbtnProc6.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                lblProc6Status.Visibility = Visibility.Visible;
                rbtnProc6.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// プロセス７起動状態取得
        /// </summary>
        private void proc7StatusSet()
        {
            // Same pattern as slot 1, for slot 7.
            bool wRc = processStatusMessageGet(strProcName[6], ref msg);
            lblProc7Status.Content = msg;
            if (!wRc)
            {
                if (chkInstall)
                {
                    lblProc7Status.Visibility = Visibility.Collapsed;
                    rbtnProc7.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                lblProc7Status.Visibility = Visibility.Visible;
                rbtnProc7.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// プロセス８起動状態取得
        /// </summary>
        private void proc8StatusSet()
        {
            // Same pattern as slot 1, for slot 8.
            bool wRc = processStatusMessageGet(strProcName[7], ref msg);
            lblProc8Status.Content = msg;
            if (!wRc)
            {
                if(chkInstall)
                {
                    lblProc8Status.Visibility = Visibility.Collapsed;
                    rbtnProc8.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                lblProc8Status.Visibility = Visibility.Visible;
                rbtnProc8.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// プロセス９起動状態取得
        /// </summary>
        private void proc9StatusSet()
        {
            // Slot 9 differs from the other rows: a failed query collapses the row whether or not
            // chkInstall is set.
            bool wRc = processStatusMessageGet(strProcName[8], ref msg);
            lblProc9Status.Content = msg;
            if (!wRc)
            {
                lblProc9Status.Visibility = Visibility.Collapsed;
                rbtnProc9.Visibility = Visibility.Collapsed;
            }
            else
            {
                // A found service is shown only while ServiceControl.Instance.PpsEnableCheck()
                // returns true. Otherwise its row stays collapsed.
                if (ServiceControl.Instance.PpsEnableCheck())
                {
                    lblProc9Status.Visibility = Visibility.Visible;
                    rbtnProc9.Visibility = Visibility.Visible;
                }
                else
                {
                    lblProc9Status.Visibility = Visibility.Collapsed;
                    rbtnProc9.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// プロセス10起動状態取得
        /// </summary>
        private void proc10StatusSet()
        {
            // Same pattern as slot 1, for slot 10.
            bool wRc = processStatusMessageGet(strProcName[9], ref msg);
            lblProc10Status.Content = msg;
            if (!wRc)
            {
                if (chkInstall)
                {
                    lblProc10Status.Visibility = Visibility.Collapsed;
                    rbtnProc10.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                lblProc10Status.Visibility = Visibility.Visible;
                rbtnProc10.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// プロセス起動状態メッセージ取得
        /// </summary>
        /// <param name="procname">[in] プロセス名</param>
        /// <param name="stsmsg">[out] プロセス起動状態メッセージ格納変数</param>
        /// <returns>true:プロセス起動  false:未起動</returns>
        private bool processStatusMessageGet(string procname, ref string stsmsg)
        {
            // Returns true when the Status read succeeds and matches a handled state. It stays
            // false when reading Status throws, as it does for a service name that is not
            // installed.
            bool bRet = false;

            // Fallback text left in stsmsg if the query throws. The callers still display it.
            stsmsg = LangManager.Instance.GetMessage(LangMID.M60010004);

            // These setting names are compared with procname to decide which services get the
            // detailed message taken from Redis.
            string sysEXT01procname = Properties.Settings.Default.EXT01_TASK;
            string sysMSMprocname = Properties.Settings.Default.MSM_TASK;
            string sysPPSprocname = Properties.Settings.Default.PPS_TASK;
            string sysRedisprocname = Properties.Settings.Default.REDIS_TASK;

            try
            {
                // procname is a Windows service name. The same strProcName entries are passed to
                // ServiceController throughout this page.
                ServiceController sc = new ServiceController(procname);

                if (sc.Status == ServiceControllerStatus.StartPending)
                {
                    // プロセス開始待ち
                    stsmsg = LangManager.Instance.GetMessage(LangMID.M60010020);
                    // Start pending counts as found. Its message is the same text the Redis
                    // helpers use for their initialising state.
                    bRet = true;
                }
                else if (sc.Status == ServiceControllerStatus.Running)
                {
                    // プロセス開始済み
                    if ((Properties.Settings.Default.REDIS_STATUS_CHECK))
                    {
                        // ステータス表示＋ベストエフォート
                        if(procname == sysEXT01procname)
                        {
                            // CTMプロセスの場合
                            stsmsg = processEXT01StartStatusMessageGet();
                        }
                        else if (procname == sysMSMprocname)
                        {
                            // MSMプロセスの場合
                            stsmsg = processMSMStartStatusMessageGet();
                        }
                        else if (procname == sysPPSprocname)
                        {
                            // When a service is running and REDIS_STATUS_CHECK is on, the EXT01,
                            // MSM and PPS tasks take their message from a Redis status key. Any
                            // other running service, Redis included, gets the plain M60010021
                            // text.
                            stsmsg = processPPSStartStatusMessageGet();
                        }
                        else if (procname == sysRedisprocname)
                        {
                            // Redisプロセスの場合
                            stsmsg = LangManager.Instance.GetMessage(LangMID.M60010021);
                        }
                        else
                        {
                            stsmsg = LangManager.Instance.GetMessage(LangMID.M60010021);
                        }
                    }
                    else
                    {
                        // ステータス表示しない
                        stsmsg = LangManager.Instance.GetMessage(LangMID.M60010021);
                    }
                    bRet = true;
                }
                else if (sc.Status == ServiceControllerStatus.StopPending)
                {
                    // プロセス停止待ち
                    if (procname == sysMSMprocname)
                    {
                        // MSMプロセスの場合
                        stsmsg = processMSMStopPendingStatusMessageGet();
                    }
                    else if (procname == sysPPSprocname)
                    {
                        // Stop pending: MSM and PPS read their Redis key through the stop-pending
                        // helpers, and this branch does not consult REDIS_STATUS_CHECK. Every
                        // other service gets M60010022.
                        stsmsg = processPPSStopPendingStatusMessageGet();
                    }
                    else if (procname == sysRedisprocname)
                    {
                        stsmsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    }
                    else
                    {
                        stsmsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    }
                    bRet = true;
                }
                else if (sc.Status == ServiceControllerStatus.Stopped)
                {
                    // プロセス停止
                    if (procname == sysMSMprocname)
                    {
                        // MSMプロセスの場合
                        stsmsg = processMSMStopStatusMessageGet();
                    }
                    else if (procname == sysPPSprocname)
                    {
                        stsmsg = processPPSStopStatusMessageGet();
                    }

                    if (procname == sysRedisprocname)
                    {
                        stsmsg = LangManager.Instance.GetMessage(LangMID.M60010023);
                    }
                    else
                    {
                        stsmsg = LangManager.Instance.GetMessage(LangMID.M60010023);
                    }
                    bRet = true;
                }
                else if (sc.Status == ServiceControllerStatus.PausePending)
                {
                    stsmsg = LangManager.Instance.GetMessage(LangMID.M60010024);
                    bRet = true;
                }
                else if (sc.Status == ServiceControllerStatus.Paused)
                {
                    stsmsg = LangManager.Instance.GetMessage(LangMID.M60010025);
                    bRet = true;
                }

                // ContinuePending is tested by a separate if after the chain. A service has only
                // one Status value, so only one branch sets the message.
                if (sc.Status == ServiceControllerStatus.ContinuePending)
                {
                    stsmsg = LangManager.Instance.GetMessage(LangMID.M60010026);
                    bRet = true;
                }
            }
            catch (Exception e)
            {
                // The exception is only logged. bRet stays false, so the calling row treats the
                // service as not found.
                Console.WriteLine(e.Message);
            }

            return bRet;
        }

        /// <summary>
        /// プロセスステータス取得
        /// </summary>
        /// <param name="redisStsName">Redisプロセスステータス名</param>
        /// <returns>プロセスステータス番号</returns>
        private string processStatusGet(string redisStsName)
        {
            // Stays empty if the read fails. The callers' switch statements then fall to their
            // default case.
            string statusNO = "";
            // Opens a new connection on every call, to the local machine on the Redis default port
            // 6379. procStartWait calls this every ten seconds, and every status refresh with
            // REDIS_STATUS_CHECK on calls it once per matching running service.
            RedisDataAccessProvider provider = new RedisDataAccessProvider();
            provider.Configuration.LogUnbalancedCommands = true;
            provider.Configuration.Host = "127.0.0.1";
            provider.Configuration.Port = 6379;
            try
            {
                provider.Connect();
                // Selects database 5 and waits for that reply before sending GET, so the following
                // ReadString returns the value of the key.
                provider.WaitComplete(provider.SendCommand(TeamDev.Redis.RedisCommand.SELECT, new string[] { "5" }));
                provider.SendCommand(TeamDev.Redis.RedisCommand.GET, new string[] { redisStsName });
                statusNO = provider.ReadString();
            }
            catch (Exception e)
            {
                // The failure is shown in a message box and the empty result is returned. This
                // path can also run on the worker thread, through procStartWait.
                MessageBox.Show(e.Message);
                return statusNO;
            }
            provider.Close();

            return statusNO;
        }

        /// <summary>
        /// プロセスEXT01開始ステータスメッセージ取得
        /// </summary>
        /// <returns>プロセスステータス文字列</returns>
        private string processEXT01StartStatusMessageGet()
        {
            // Maps operate_status_ext01 for a running service. "1" gives M60010021 and "10" gives
            // M60010027. "0", any other value and the empty result of a failed read give the
            // initialising text M60010020.
            string statusMsg = "";

            // Redisプロセスが動いていない
            if (!redisStartCheck())
            {
                // 停止中
                statusMsg = LangManager.Instance.GetMessage(LangMID.M60010020);
                // If the Redis service is not running, the key cannot be read, so the initialising
                // text is returned without connecting.
                return statusMsg;
            }

            string statusNO = processStatusGet("operate_status_ext01");
            switch (statusNO)
            {
                case "0":
                    // 初期化中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010020);
                    break;
                case "1":
                    // 動作中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010021);
                    break;
                case "10":
                    // 動作中（監視中）
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010027);
                    break;
                default:
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010020);
                    break;
            }

            return statusMsg;
        }
        /// <summary>
        /// プロセスEXT01停止ステータスメッセージ取得
        /// </summary>
        /// <returns>プロセスステータス文字列</returns>
        private string processEXT01StopStatusMessageGet()
        {
            // Maps operate_status_ext01 for a stopped service. "0" gives M60010023 and "20" gives
            // M60010028. "1", any other value and a stopped Redis give M60010022.
            string statusMsg = "";

            // Redisプロセスが動いていない
            if (!redisStartCheck())
            {
                // 動作中
                statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                return statusMsg;
            }

            string statusNO = processStatusGet("operate_status_ext01");
            switch (statusNO)
            {
                case "0":
                    // 停止中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010023);
                    break;
                case "1":
                    // 動作中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    break;
                case "20":
                    // 終了処理中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010028);
                    break;
                default:
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    break;
            }

            return statusMsg;
        }
        /// <summary>
        /// プロセスEXT01停止ペンディングステータスメッセージ取得
        /// </summary>
        /// <returns>プロセスステータス文字列</returns>
        private string processEXT01StopPendingStatusMessageGet()
        {
            // Maps operate_status_ext01 while a stop is pending. Only "20" differs, giving
            // M60010028. "0", "1", any other value and a stopped Redis all give M60010022.
            string statusMsg = "";

            // Redisプロセスが動いていない
            if (!redisStartCheck())
            {
                // 動作中
                statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                return statusMsg;
            }

            string statusNO = processStatusGet("operate_status_ext01");
            switch (statusNO)
            {
                case "0":
                    // 停止中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    break;
                case "1":
                    // 動作中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    break;
                case "20":
                    // 終了処理中
                    statusMsg = Properties.Resources.msg9209;
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010028);
                    break;
                default:
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    break;
            }

            return statusMsg;
        }
        /// <summary>
        /// プロセスMSM開始ステータスメッセージ取得
        /// </summary>
        /// <returns>プロセスステータス文字列</returns>
        private string processMSMStartStatusMessageGet()
        {
            // Maps operate_status_mm for a running MSM task. "1" gives M60010021, and "10" to "13"
            // give M60010029 to M60010032 in order, so "12" shows M60010031. "0" and unknown
            // values give M60010020.
            string statusMsg = "";

            // Redisプロセスが動いていない
            if (!redisStartCheck())
            {
                // 停止中
                statusMsg = LangManager.Instance.GetMessage(LangMID.M60010020);
                // A stopped Redis service gives the same initialising text as an unknown value,
                // and no connection is made.
                return statusMsg;
            }

            string statusNO = processStatusGet("operate_status_mm");
            switch (statusNO)
            {
                case "0":
                    // 初期化中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010020);
                    break;
                case "1":
                    // 動作中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010021);
                    break;
                case "10":
                    // 動作中（受付停止中）
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010029);
                    break;
                case "11":
                    // 動作中(受付中)
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010030);
                    break;
                case "12":
                    // 動作中(アプリ通信待受中)
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010031);
                    break;
                case "13":
                    // 動作中(アプリ通信中)
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010032);
                    break;
                default:
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010020);
                    break;
            }

            return statusMsg;
        }
        /// <summary>
        /// プロセスMSMG停止ステータスメッセージ取得
        /// </summary>
        /// <returns>プロセスステータス文字列</returns>
        private string processMSMStopStatusMessageGet()
        {
            // Maps operate_status_mm for a stopped service. "0" gives M60010023 and "20" gives
            // M60010033. "1", other values and a stopped Redis give M60010022.
            string statusMsg = "";

            // Redisプロセスが動いていない
            if (!redisStartCheck())
            {
                // 動作中
                statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                return statusMsg;
            }

            string statusNO = processStatusGet("operate_status_mm");
            switch (statusNO)
            {
                case "0":
                    // 停止中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010023);
                    break;
                case "1":
                    // 動作中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    break;
                case "20":
                    // 終了処理中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010033);
                    break;
                default:
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    break;
            }

            return statusMsg;
        }
        /// <summary>
        /// プロセスMSMG停止ペンディングステータスメッセージ取得
        /// </summary>
        /// <returns>プロセスステータス文字列</returns>
        private string processMSMStopPendingStatusMessageGet()
        {
            // Maps operate_status_mm while a stop is pending. Only "20" differs, giving M60010033.
            // Every other value, and a stopped Redis, gives M60010022.
            string statusMsg = "";

            // Redisプロセスが動いていない
            if (!redisStartCheck())
            {
                // 動作中
                statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                return statusMsg;
            }

            string statusNO = processStatusGet("operate_status_mm");
            switch (statusNO)
            {
                case "0":
                    // 停止中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    break;
                case "1":
                    // 動作中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    break;
                case "20":
                    // 終了処理中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010033);
                    break;
                default:
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    break;
            }

            return statusMsg;
        }
        /// <summary>
        /// プロセスPPS開始ステータスメッセージ取得
        /// </summary>
        /// <returns>プロセスステータス文字列</returns>
        private string processPPSStartStatusMessageGet()
        {
            // Same mapping as the MSM start helper, but reads operate_status_pps and adds "-1",
            // which gives M60010034. The switch compares strings, so the value must read exactly
            // "-1".
            string statusMsg = "";

            // Redisプロセスが動いていない
            if (!redisStartCheck())
            {
                // 停止中
                statusMsg = LangManager.Instance.GetMessage(LangMID.M60010020);
                return statusMsg;
            }

            string statusNO = processStatusGet("operate_status_pps");
            switch (statusNO)
            {
                case "0":
                    // 初期化中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010020);
                    break;
                case "1":
                    // 動作中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010021);
                    break;
                case "10":
                    // 動作中（受付停止中）
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010029);
                    break;
                case "11":
                    // 動作中(受付中)
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010030);
                    break;
                case "12":
                    // 動作中(アプリ通信待受中)
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010031);
                    break;
                case "13":
                    // 動作中(アプリ通信中)
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010032);
                    break;
                case "-1":
                    // エラー停止中
                    statusMsg = Properties.Resources.msg9215;
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010034);
                    break;
                default:
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010020);
                    break;
            }

            return statusMsg;
        }
        /// <summary>
        /// プロセスPPS停止ステータスメッセージ取得
        /// </summary>
        /// <returns>プロセスステータス文字列</returns>
        private string processPPSStopStatusMessageGet()
        {
            // Maps operate_status_pps for a stopped service. "0" gives M60010023, "20" gives
            // M60010033 and "-1" gives M60010034. "1", other values and a stopped Redis give
            // M60010022.
            string statusMsg = "";

            // Redisプロセスが動いていない
            if (!redisStartCheck())
            {
                // 動作中
                statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                return statusMsg;
            }

            string statusNO = processStatusGet("operate_status_pps");
            switch (statusNO)
            {
                case "0":
                    // 停止中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010023);
                    break;
                case "1":
                    // 動作中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    break;
                case "20":
                    // 終了処理中
                    statusMsg = Properties.Resources.msg9214;
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010033);
                    break;
                case "-1":
                    // エラー停止中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010034);
                    break;
                default:
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    break;
            }

            return statusMsg;
        }
        /// <summary>
        /// プロセスPPS停止ペンディングステータスメッセージ取得
        /// </summary>
        /// <returns>プロセスステータス文字列</returns>
        private string processPPSStopPendingStatusMessageGet()
        {
            // Maps operate_status_pps while a stop is pending. "20" gives M60010033 and "-1" gives
            // M60010034. Everything else, including "0", gives M60010022.
            string statusMsg = "";

            // Redisプロセスが動いていない
            if (!redisStartCheck())
            {
                // 動作中
                statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                return statusMsg;
            }

            string statusNO = processStatusGet("operate_status_pps");
            switch (statusNO)
            {
                case "0":
                    // 停止中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    break;
                case "1":
                    // 動作中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    break;
                case "20":
                    // 終了処理中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010033);
                    break;
                case "-1":
                    // エラー停止中
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010034);
                    break;
                default:
                    statusMsg = LangManager.Instance.GetMessage(LangMID.M60010022);
                    break;
            }

            return statusMsg;
        }

        /// <summary>
        /// プロセス起動チェック
        /// </summary>
        /// <param name="procname">[in] プロセス名</param>
        /// <returns>起動状態</returns>
        private int processStartCheck(string procname)
        {
            // Three-way check: 1 for running and 0 for stopped. Every other state gives -1, as do
            // a query that throws and the PPS task while PpsEnableCheck is false.
            int iRc = -1;

            try
            {
                // The PPS test runs before ServiceController is created, so a disabled PPS task is
                // never queried.
                if ((Properties.Settings.Default.PPS_TASK == procname) && (!ServiceControl.Instance.PpsEnableCheck()))
                {
                    return iRc;
                }

                ServiceController sc = new ServiceController(procname);
                if (sc.Status == ServiceControllerStatus.Stopped)
                {
                    iRc = 0;    // 停止中
                }
                else if (sc.Status == ServiceControllerStatus.Running)
                {
                    iRc = 1;    // 起動中
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("processStartCheck: " + e.Message);
            }

            return iRc;
        }

        /// <summary>
        /// プロセス起動・停止ボタン押下不可
        /// </summary>
        private void processBtnDisable()
        {
            // Called before the run starts. The click handler only re-enables the buttons after
            // the wait window closes, so both stay inactive for the whole run.
            btnProcStart.IsEnabled = false;
            btnProcStop.IsEnabled = false;
        }

        /// <summary>
        /// プロセス起動・停止ボタン押下可
        /// </summary>
        private void processBtnEnable()
        {
            btnProcStart.IsEnabled = true;
            btnProcStop.IsEnabled = true;
        }

        /// <summary>
        /// 起動ボタンフォーカス設定
        /// </summary>
        private void startBtnFocus()
        {
            btnProcStart.Focus();
        }

        /// <summary>
        /// プロセス起動ボタン押下
        /// </summary>
        /// <param name="sender">ObjectType</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnProcStart_Click(object sender, RoutedEventArgs e)
        {
            // These steps run in order on the UI thread. StartProcSub does not return until the
            // wait window closes, so the buttons are re-enabled only after the worker has called
            // waitDispOffByThread.
            logInformationClear();
            processBtnDisable();
            StartProcSub();
            processBtnEnable();
            btnProcStart.Focus();
        }
        /// <summary>
        /// プロセス停止ボタン押下
        /// </summary>
        /// <param name="sender">ObjectType</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnProcStop_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as the Start button, with the stop worker. Focus also returns to the
            // Start button.
            logInformationClear();
            processBtnDisable();
            StopProcSub();
            processBtnEnable();
            btnProcStart.Focus();
        }

        private void logInformationClear()
        {
            // Clears the previous run's error, so waitDispOff hides tbkLog unless this run sets a
            // new one.
            tbkLog.Text = "";
            httpErrMsg = "";
        }

        /// <summary>
        /// プロセス状態確認ボタン押下
        /// </summary>
        /// <param name="sender">ObjectType</param>
        /// <param name="e">RoutedEventArgs</param>
        private void btnProcCheck_Click(object sender, RoutedEventArgs e)
        {
            // Manual refresh of every row. Focus then moves to the all-processes radio button.
            procStatusSet();
            rbtnAllProc.Focus();
        }

        /// <summary>
        /// 全プロセスラジオボタン押下
        /// </summary>
        /// <param name="sender">ObjectType</param>
        /// <param name="e">RoutedEventArgs</param>
        private void rbtnAllProc_Checked(object sender, RoutedEventArgs e)
        {
            // A value of 0 makes the worker walk the whole sequence instead of a single process.
            selProc = SEL_PROC_ALL;
        }
        /// <summary>
        /// プロセス１ラジオボタン押下
        /// </summary>
        /// <param name="sender">ObjectType</param>
        /// <param name="e">RoutedEventArgs</param>
        private void rbtnProc1_Checked(object sender, RoutedEventArgs e)
        {
            // Each radio button stores its slot number. The worker looks for that number in the
            // sequence array to find its position.
            selProc = SEL_PROC1;
        }
        /// <summary>
        /// プロセス２ラジオボタン押下
        /// </summary>
        /// <param name="sender">ObjectType</param>
        /// <param name="e">RoutedEventArgs</param>
        private void rbtnproc2_Checked(object sender, RoutedEventArgs e)
        {
            selProc = SEL_PROC2;
        }
        /// <summary>
        /// プロセス３ラジオボタン押下
        /// </summary>
        /// <param name="sender">ObjectType</param>
        /// <param name="e">RoutedEventArgs</param>
        private void rbtnProc3_Checked(object sender, RoutedEventArgs e)
        {
            selProc = SEL_PROC3;
        }
        /// <summary>
        /// プロセス４ラジオボタン押下
        /// </summary>
        /// <param name="sender">ObjectType</param>
        /// <param name="e">RoutedEventArgs</param>
        private void rbtnProc4_Checked(object sender, RoutedEventArgs e)
        {
            selProc = SEL_PROC4;
        }
        /// <summary>
        /// プロセス５ラジオボタン押下
        /// </summary>
        /// <param name="sender">ObjectType</param>
        /// <param name="e">RoutedEventArgs</param>
        private void rbtnProc5_Checked(object sender, RoutedEventArgs e)
        {
            selProc = SEL_PROC5;
        }
        /// <summary>
        /// プロセス６ラジオボタン押下
        /// </summary>
        /// <param name="sender">ObjectType</param>
        /// <param name="e">RoutedEventArgs</param>
        private void rbtnProc6_Checked(object sender, RoutedEventArgs e)
        {
            selProc = SEL_PROC6;
        }
        /// <summary>
        /// プロセス７ラジオボタン押下
        /// </summary>
        /// <param name="sender">ObjectType</param>
        /// <param name="e">RoutedEventArgs</param>
        private void rbtnProc7_Checked(object sender, RoutedEventArgs e)
        {
            selProc = SEL_PROC7;
        }
        /// <summary>
        /// プロセス８ラジオボタン押下
        /// </summary>
        /// <param name="sender">ObjectType</param>
        /// <param name="e">RoutedEventArgs</param>
        private void rbtnProc8_Checked(object sender, RoutedEventArgs e)
        {
            selProc = SEL_PROC8;
        }
        /// <summary>
        /// プロセス９ラジオボタン押下
        /// </summary>
        /// <param name="sender">ObjectType</param>
        /// <param name="e">RoutedEventArgs</param>
        private void rbtnProc9_Checked(object sender, RoutedEventArgs e)
        {
            selProc = SEL_PROC9;
        }
        /// <summary>
        /// プロセス10ラジオボタン押下
        /// </summary>
        /// <param name="sender">ObjectType</param>
        /// <param name="e">RoutedEventArgs</param>
        private void rbtnProc10_Checked(object sender, RoutedEventArgs e)
        {
            selProc = SEL_PROC10;
        }

        /// <summary>
        /// Gridロード
        /// </summary>
        /// <param name="sender">ObjectType</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Runs on each Loaded event, so statuses are read again whenever the page is loaded,
            // in addition to the constructor's query.
            procStatusSet();        // プロセス起動状態確認
        }

        /// <summary>
        /// プロセス起動処理
        /// </summary>
        /// <param name="procname">[in] プロセス名</param>
        /// <returns>実行結果(true:OK  false:NG)</returns>
        private bool processStart(string procname)
        {
            // true means "carry on with the next service", so a service that is missing or already
            // running is not a failure. false stops the rest of the start sequence in
            // StartProcExe.
            bool bRet = true;       // 戻り値：初期値（処理継続）

            memo = string.Empty;
            try
            {
                memo = memo + procname + ": 起動開始 --> ";

                // プロセス起動チェック
                int iRc = processStartReqCheck(procname);
                // Codes from processStartReqCheck: -1 means not found or PPS disabled, 0 running
                // or query failed, 1 start or continue pending, 2 stopped or paused, 3 stop or
                // pause pending.
                if (iRc == -1)
                {
                    memo = memo + "プロセスなし" + Environment.NewLine;;
                    return bRet;
                }
                else if (iRc == 0)
                {
                    memo = memo + "既に開始中" + Environment.NewLine;
                    return bRet;                  // プロセス起動済みの場合は抜ける
                }
                else if (iRc == 3)
                {
                    // A service that is stopping or pausing is not started. The warning shows code
                    // 3 and the whole run ends.
                    memo = memo + "開始できませんでした" + Environment.NewLine;
                    MessageBox.Show(Properties.Resources.dmsg9201 + Environment.NewLine + procname + ": " + iRc.ToString(), Properties.Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
                    bRet = false;           // 停止処理中の場合は処理終了
                    return bRet;
                }

                // For the HTTP server task, the listen port is checked before starting.
                // HttpdPortGet returns an empty SSL port, so the list holds only the plain port.
                if(procname == Properties.Settings.Default.HTTPD_TASK)
                {
                    httpErrMsg = "";
                    // ポート番号取得
                    string portNo = "";
                    string sslPortNo = "";
                    HttpdPortGet(ref portNo, ref sslPortNo);

                    List<string> pnos = new List<string>();
                    pnos.Add(portNo);

                    if(sslPortNo != "")
                    {
                        pnos.Add(sslPortNo);
                    }

                    // ポートの使用状態チェック
                    if(PortUseCheck(pnos))
                    {
                        // When Utility reports the ports in use, the start is refused without a
                        // message box. The text reaches the user through httpErrMsg, which
                        // waitDispOff shows.
                        httpErrMsg = LangManager.Instance.GetMessage(LangMID.E60030001);
                        return false;
                    }
                }

                ServiceController sc = new ServiceController(procname);

                // PROCESS_WAIT_TIME holds five comma-separated integers for TimeSpan(days, hours,
                // minutes, seconds, milliseconds), so 0,0,1,30,0 means 90 seconds. Fewer parts or
                // a non-number throws, and the generic catch turns that into a failed start.
                string waitTime = Properties.Settings.Default.PROCESS_WAIT_TIME;
                string[] c = waitTime.Split(',');
                TimeSpan cntWaitTime = new TimeSpan(Convert.ToInt32(c[0]), Convert.ToInt32(c[1]), Convert.ToInt32(c[2]), Convert.ToInt32(c[3]), Convert.ToInt32(c[4]));

                switch (iRc)
                {
                    // Already starting, so the method only waits, up to the configured time, for
                    // Running.
                    case 1:
                        // プロセス起動処理中
                        Console.WriteLine("Wait up to " + procname + " starting...");
                        sc.WaitForStatus(ServiceControllerStatus.Running, cntWaitTime);
                        Console.WriteLine(procname + " started !");
                        break;
                    // Stopped or paused: Start is requested, followed by the same bounded wait for
                    // Running.
                    case 2:
                        // プロセス起動前
                        sc.Start();
                        Console.WriteLine("Wait up to " + procname + " starting...");
                        sc.WaitForStatus(ServiceControllerStatus.Running, cntWaitTime);
                        Console.WriteLine(procname + " started !");
                        break;
                }
            }
            catch (System.ServiceProcess.TimeoutException e)
            {
                // WaitForStatus throws this when Running is not reached within cntWaitTime. A
                // warning is shown and the run stops.
                Console.WriteLine("processStart(" + procname + "): " + e.Message);
                MessageBox.Show(Properties.Resources.dmsg9201 + Environment.NewLine + procname + ": " + e.Message, Properties.Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
                bRet = false;
            }
            catch (Exception e)
            {
                // Any other failure, such as a rejected Start call or a malformed wait setting, is
                // reported the same way and also returns false.
                Console.WriteLine("processStart(" + procname + "): " + e.Message);
                MessageBox.Show(Properties.Resources.dmsg9201 + Environment.NewLine + procname + ": " + e.Message, Properties.Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Httpdポート取得
        /// </summary>
        /// <param name="refPort">ポート番号</param>
        /// <param name="refSslPort">SSLポート番号</param>
        private void HttpdPortGet(ref string refPort, ref string refSslPort)
        {
            // Takes the line that HttpdLineCheck returns for the Listen key in HTTP_CONF_FILE and
            // uses its second space-separated token, so "Listen 8080" gives 8080. If no line is
            // found, the port defaults to 80.
            string keyHttpd = "Listen";

            string portNo = "";
            string sslPortNo = "";
            
            string text = Utility.Instance.HttpdLineCheck(Properties.Settings.Default.HTTP_CONF_FILE, keyHttpd, 0);
            if (text != string.Empty)
            {
                // A line without a space throws on t[1], and processStart's catch reports a failed
                // start. A token such as address:port is passed through unchanged.
                string[] t = text.Split(' ');
                portNo = t[1];
            }
            else
            {
                portNo = "80";
            }

            refPort = portNo;
            // The SSL port is returned empty, so processStart puts only one port into the check
            // list.
            refSslPort = sslPortNo;
        }

        /// <summary>
        /// ポートの使用状態チェック
        /// </summary>
        /// <param name="pnos">ポート番号リスト</param>
        /// <returns>使用状況 true:全て使用中 false:１つでも未使用あり</returns>
        private bool PortUseCheck(List<string> pnos)
        {
            // Only delegates to Utility.Instance.PortUseCheck. processStart treats a true result
            // as a reason to refuse the start.
            return Utility.Instance.PortUseCheck(pnos);
        }

        /// <summary>
        /// プロセス停止処理
        /// </summary>
        /// <param name="procname">[in] プロセス名</param>
        /// <returns>実行結果(true:OK  false:NG)</returns>
        private bool processStop(string procname)
        {
            // As in processStart, true lets StopProcExe continue. No wait happens here, because
            // allProcStopCheck later waits for the services to reach Stopped.
            bool bRet = true;       // 戻り値：初期値（処理継続）

            try
            {
                // プロセス起動チェック
                int iRc = processStopReqCheck(procname);
                // Codes from processStopReqCheck: -1 means not found or PPS disabled, 0 stopped or
                // query failed, 1 stop pending, 2 running or paused, 3 start, pause or continue
                // pending.
                if (iRc == -1)
                {
                    return bRet;                  // プロセスない場合は処理対象外
                }
                else if (iRc == 0)
                {
                    return bRet;                  // 既に停止済みの場合は処理対象外
                }
                else if (iRc == 3)
                {
                    // A service that is still starting is not interrupted. The warning shows code
                    // 3 and the stop sequence ends.
                    MessageBox.Show(Properties.Resources.dmsg9202 + Environment.NewLine + procname + ": " + iRc.ToString(), Properties.Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
                    bRet = false;           // 起動処理中の場合は処理終了
                    return bRet;
                }

                ServiceController sc = new ServiceController(procname);

                // A malformed PROCESS_WAIT_TIME throws here and counts as a failed stop, even
                // though Stop itself is not waited on.
                string waitTime = Properties.Settings.Default.PROCESS_WAIT_TIME;
                string[] c = waitTime.Split(',');
                TimeSpan cntWaitTime = new TimeSpan(Convert.ToInt32(c[0]), Convert.ToInt32(c[1]), Convert.ToInt32(c[2]), Convert.ToInt32(c[3]), Convert.ToInt32(c[4]));

                switch (iRc)
                {
                    // Already stopping, so nothing is sent and the final wait in StopProcExe
                    // covers it.
                    case 1:
                        // プロセス停止処理中
                        break;
                    // Running or paused: Stop is requested and the method returns at once.
                    case 2:
                        // プロセス停止前
                        sc.Stop();
                        break;
                }
            }
            catch (System.ServiceProcess.TimeoutException e)
            {
                Console.WriteLine("processStop(" + procname + "): " + e.Message);
                MessageBox.Show(Properties.Resources.dmsg9201 + Environment.NewLine + procname + ": " + e.Message, Properties.Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
                bRet = false;
            }
            catch (Exception e)
            {
                Console.WriteLine("processStop(" + procname + "): " + e.Message);
                MessageBox.Show(Properties.Resources.dmsg9202 + Environment.NewLine + procname + ": " + e.Message, Properties.Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// プロセス起動要求チェック
        /// </summary>
        /// <param name="procname">[in] プロセス名</param>
        /// <returns>エラーコード</returns>
        private int processStartReqCheck(string procname)
        {
            // Maps the service state to the code that processStart switches on. For example, a
            // stopped service gives 2, so Start is called, and a running one gives 0 and is
            // skipped.
            int iRc = -1;

            // A disabled PPS task returns -1 before any service query, so it is handled like an
            // absent service.
            if ((Properties.Settings.Default.PPS_TASK == procname) && (!ServiceControl.Instance.PpsEnableCheck()))
            {
                return iRc;
            }

            try
            {
                ServiceController sc = new ServiceController(procname);
                if(sc.Status == ServiceControllerStatus.StartPending)
                {
                    iRc = 1;
                }
                else if(sc.Status == ServiceControllerStatus.Running)
                {
                    iRc = 0;
                }
                else if(sc.Status == ServiceControllerStatus.StopPending)
                {
                    iRc = 3;
                }
                else if(sc.Status == ServiceControllerStatus.Stopped)
                {
                    iRc = 2;
                }
                else if(sc.Status == ServiceControllerStatus.PausePending)
                {
                    iRc = 3;
                }
                else if(sc.Status == ServiceControllerStatus.Paused)
                {
                    iRc = 2;
                }

                if(sc.Status == ServiceControllerStatus.ContinuePending)
                {
                    // ContinuePending counts like start pending (1), so processStart only waits
                    // for Running.
                    iRc = 1;
                }

                Console.WriteLine("processStartReqCheck: " + iRc.ToString());
            }
            catch (Exception e)
            {
                // A failed query gives 0. processStart treats that like a running service, so the
                // sequence carries on to the next one.
                iRc = 0;
                Console.WriteLine("processStartReqCheck: " + e.Message);
            }

            return iRc;
        }

        /// <summary>
        /// プロセス停止要求チェック
        /// </summary>
        /// <param name="procname">[in] プロセス名</param>
        /// <returns>エラーコード</returns>
        private int processStopReqCheck(string procname)
        {
            // Mirror of processStartReqCheck for stopping: running or paused gives 2 (send Stop),
            // stop pending gives 1 (nothing to send), and start, pause or continue pending gives 3
            // (refuse).
            int iRc = -1;

            if ((Properties.Settings.Default.PPS_TASK == procname) && (!ServiceControl.Instance.PpsEnableCheck()))
            {
                return iRc;
            }

            try
            {
                ServiceController sc = new ServiceController(procname);
                if (sc.Status == ServiceControllerStatus.StartPending)
                {
                    iRc = 3;
                }
                else if (sc.Status == ServiceControllerStatus.Running)
                {
                    iRc = 2;
                }
                else if (sc.Status == ServiceControllerStatus.StopPending)
                {
                    iRc = 1;
                }
                else if (sc.Status == ServiceControllerStatus.Stopped)
                {
                    iRc = 0;
                }
                else if (sc.Status == ServiceControllerStatus.PausePending)
                {
                    iRc = 3;
                }
                else if (sc.Status == ServiceControllerStatus.Paused)
                {
                    iRc = 2;
                }

                if (sc.Status == ServiceControllerStatus.ContinuePending)
                {
                    iRc = 3;
                }
                Console.WriteLine("processStopReqCheck: " + iRc.ToString());
            }
            catch (Exception e)
            {
                // A failed query gives 0, which processStop handles as an already stopped service.
                iRc = 0;
                Console.WriteLine("processStopReqCheck: " + e.Message);
            }

            return iRc;
        }

        /// <summary>
        /// プロセス起動サブ
        /// </summary>
        private void StartProcSub()
        {
            // The worker reads iDoProcess when it starts, so it must be set before Start. The
            // sequence array is boxed in an object[] for ParameterizedThreadStart.
            iDoProcess = selProc;                       // 処理中プロセス設定
            object[] args = new object[1];              // 引数を定義
            args[0] = iStartSeq;                        // 引数に起動順設定
            thread = new Thread(new ParameterizedThreadStart(StartProcExe));
            // The worker starts before the wait window opens. ShowDialog then runs a nested
            // message loop on the UI thread, and the worker's Dispatcher.Invoke calls, including
            // the final waitDispOff, are processed inside that loop.
            thread.Start(args);

            string msg = LangManager.Instance.GetMessage(LangMID.M10020015);
            waitDispOn(msg);
            // Reached only after waitDispOff has closed the dialog and ShowDialog has returned.
            thread = null;
        }

        /// <summary>
        /// プロセス停止サブ
        /// </summary>
        private void StopProcSub()
        {
            // Same hand-off as StartProcSub, but with the stop order and StopProcExe.
            iDoProcess = selProc;                       // 処理中プロセス設定
            object[] args = new object[1];              // 引数を定義
            args[0] = iStopSeq;                         // 引数に停止順設定
            thread = new Thread(new ParameterizedThreadStart(StopProcExe));
            thread.Start(args);

            string msg = LangManager.Instance.GetMessage(LangMID.M10020015);
            waitDispOn(msg);
            thread = null;
        }

        /// <summary>
        /// Redisプロセス起動チェック
        /// </summary>
        /// <returns>true:起動済み  false:未起動</returns>
        private bool redisStartCheck()
        {
            // Checks only the Windows service state of REDIS_TASK, not whether the database
            // answers. Any state other than Running, StartPending included, gives false. Nothing
            // here catches a failed query, so an exception passes to the caller's try block.
            bool rsts = false;

            // Redisプロセスが起動しているか
            string redisprocname = Properties.Settings.Default.REDIS_TASK;
            ServiceController sc = new ServiceController(redisprocname);

            if (sc.Status == ServiceControllerStatus.Running)
            {
                rsts = true;
            }

            return rsts;
        }

        /// <summary>
        /// プロセス起動完了待ち
        /// </summary>
        /// <param name="redisPName">プロセスステータス名</param>
        /// <returns>待機結果 true:起動完了  false:未完了</returns>
        private bool procStartWait(string redisPName)
        {
            // Polls the Redis key every ten seconds until it reads "1" or the PROCESS_WAIT_TIME
            // budget runs out. Any other value, such as "10" or the empty result of a failed read,
            // keeps it polling. A one-minute budget gives about six polls.
            bool bRet = false;
            string statusNO = "";

            // Redisプロセスが起動しているか
            if(!redisStartCheck())
            {
                // If the Redis service is not running, the wait fails at once, and that ends the
                // start sequence.
                return bRet;
            }

            // DateTime ticks and TimeSpan.Ticks are both 100-nanosecond units, so s plus maxwait
            // is the deadline on the same scale.
            long s = DateTime.Now.Ticks;
            long n = s;
            long maxwait = 0;

            string waitTime = Properties.Settings.Default.PROCESS_WAIT_TIME;
            string[] c = waitTime.Split(',');
            // Same five-part PROCESS_WAIT_TIME format. A parse error here is caught in
            // StartProcExe, which then ends the start run.
            TimeSpan cntWaitTime = new TimeSpan(Convert.ToInt32(c[0]), Convert.ToInt32(c[1]), Convert.ToInt32(c[2]), Convert.ToInt32(c[3]), Convert.ToInt32(c[4]));

            maxwait = cntWaitTime.Ticks;

            while (s + maxwait > n)
            {
                // Runs on the worker thread. Dispatcher.Invoke blocks it until procStatusSet has
                // refreshed the labels on the UI thread.
                statusNO = processStatusGet(redisPName);
                // プロセスステータス表示更新
                this.Dispatcher.Invoke(new messageDelegate(procStatusSet));
                if (statusNO == "1")
                {
                    bRet = true;
                    break;
                }

                // スレッドを待機
                Thread.Sleep(10000);

                // The time is read again after the sleep. The last poll can begin just before the
                // deadline, so the total wait can run up to about ten seconds past it.
                n = DateTime.Now.Ticks;
            }

            return bRet;
        }

        /// <summary>
        /// プロセス起動処理
        /// </summary>
        /// <param name="args">[in] 起動順設定</param>
        private void StartProcExe(object args)
        {
            // Worker body for Start. The task and monitor names from the settings are compared
            // with strProcName entries to decide on extra delays, status waits and companion
            // ScheduleStart calls.
            string EXT01procname = Properties.Settings.Default.EXT01_TASK;         // EXT01プロセス
            string MSMprocname = Properties.Settings.Default.MSM_TASK;             // MSMプロセス
            string PPSprocname = Properties.Settings.Default.PPS_TASK;             // PPSプロセス
            object[] wArgs = (object[])args;
            // The start order that StartProcSub passed in. The run follows this array, not the
            // slot order of strProcName.
            short[] wSeqB = (short[])wArgs[0];
            short iSl;
            bool bwRc = false;                          // プロセス起動結果保存用
            string EXT01MNprocname = Properties.Settings.Default.EXT01_MONITOR_TASK;            // EXT01監視プロセス
            string EXT01TASKprocname = Properties.Settings.Default.EXT01_TASK;                  // EXT01プロセス
            string MSMMNprocname = Properties.Settings.Default.MSM_MONITOR_TASK;                // MSM監視プロセス
            string MSMTASKprocname = Properties.Settings.Default.MSM_TASK;                      // MSMプロセス
            string BMMNprocname = Properties.Settings.Default.BM_MONITOR_TASK;                  // BM起動監視プロセス
            string BMTASKprocname = Properties.Settings.Default.BM_TASK;                        // BMプロセス
            string FVCMNprocname = Properties.Settings.Default.FVC_MONITOR_TASK;                // FVC監視プロセス
            string BRK01MNprocname = Properties.Settings.Default.BRK01_MONITOR_TASK;            // BRK01監視プロセス
            string BRK03MNprocname = Properties.Settings.Default.BRK03_MONITOR_TASK;            // BRK03監視プロセス
            string EXT06MNprocname = Properties.Settings.Default.EXT06_MONITOR_TASK;            // EXT06監視プロセス
            string PPSMNprocname = Properties.Settings.Default.PPS_MONITOR_TASK;                // PPS監視プロセス
            string IOMMNprocname = Properties.Settings.Default.IOM_MONITOR_TASK;                // IOM監視プロセス
            string BRK01TASKprocname = Properties.Settings.Default.BRK01_TASK;                  // BRK01プロセス
            string BRK03TASKprocname = Properties.Settings.Default.BRK03_TASK;                  // BRK03プロセス
            string EXT06TASKprocname = Properties.Settings.Default.EXT06_TASK;                  // EXT06プロセス
            string PPSTASKprocname = Properties.Settings.Default.PPS_TASK;                      // PPSプロセス
            string IOMTASKprocname = Properties.Settings.Default.IOM_TASK;                      // IOMプロセス
            // 1-based position in the sequence; the loop reads wSeqB[cntStart - 1].
            short cntStart = 1;

            // All: positions 1 to 10. One process: the search below finds the position that holds
            // the selected number and runs only that position. For example, slot 3 with the order
            // 1 to 10 gives cntStart = iSl = 3, so one pass handles wSeqB[2] = 3.
            if (iDoProcess == SEL_PROC_ALL)     // 開始順に全プロセス行う
            {
                iSl = MAX_PROCESS_NUM;
            }
            else                                        // 選択プロセスのみ行う
            {
                iSl = 0;
                foreach (short wP in wSeqB)
                {
                    if (iDoProcess == wP)
                    {
                        iSl = cntStart;
                        break;
                    }
                    // If the number is not in the sequence, cntStart ends at 11 and iSl stays 0,
                    // so nothing starts. The wait window is still closed at the end.
                    cntStart++;
                }
            }

            // The try covers the whole loop, so any exception ends the run but still reaches
            // waitDispOffByThread. Without that call, the modal window, and the click handler
            // waiting on it, would stay open.
            try
            {
            for (; cntStart <= iSl; cntStart++)
            {
                iDoProcess = wSeqB[cntStart - 1];
                // Zero entries, left when the file's sequence is short, are skipped.
                if (iDoProcess > SEL_PROC_ALL)
                {
                    bwRc = false;

                    // Sequence values are 1-based process numbers, while strProcName is 0-based. A
                    // value above 10 from the file would index outside the array; the catch below
                    // then ends the run.
                    string tgproc = strProcName[iDoProcess - 1];
                    if (tgproc == Properties.Settings.Default.EXT01_TASK)
                    {
                        // Fixed pause of EXT01_BEFORE_WAIT seconds before EXT01 is started.
                        Thread.Sleep(Properties.Settings.Default.EXT01_BEFORE_WAIT * 1000);
                    }

                    bwRc = processStart(tgproc);                // プロセス起動

                    // A failed start ends the loop, and the services later in the order are not
                    // started.
                    if (bwRc == false)
                    {
                        break;
                    }

                    // redis起動待ち
                    if (tgproc == Properties.Settings.Default.REDIS_TASK)
                    {
                        // Fixed delays after Redis and BRK01 start, set in seconds in the
                        // settings, before the next step.
                        Thread.Sleep(Properties.Settings.Default.REDIS_AFTER_WAIT * 1000);
                    }

                    if (tgproc == Properties.Settings.Default.BRK01_TASK)
                    {
                        Thread.Sleep(Properties.Settings.Default.BRK01_AFTER_WAIT * 1000);
                    }

                    // プロセスステータスチェックフラグ
                    if (Properties.Settings.Default.REDIS_STATUS_CHECK)
                    {
                        // With REDIS_STATUS_CHECK on, EXT01, MSM and PPS must also report "1" in
                        // their Redis key. A timeout, or a stopped Redis service, ends the
                        // sequence.
                        if (tgproc == EXT01procname)
                        {
                            // EXT01ステータス起動待ち
                            bwRc = procStartWait("operate_status_ext01");
                            if (bwRc == false)
                            {
                                break;
                            }
                        }
                        else if (tgproc == MSMprocname)
                        {
                            // MSMステータス起動待ち
                            bwRc = procStartWait("operate_status_mm");
                            if (bwRc == false)
                            {
                                break;
                            }
                        }
                        else if (tgproc == PPSprocname)
                        {
                            // PPSステータス起動待ち
                            bwRc = procStartWait("operate_status_pps");
                            if (bwRc == false)
                            {
                                break;
                            }
                        }
                    }

                    // Companion steps run only once the service has passed the checks above. They
                    // are chosen by service name, not by slot number.
                    string sts = strProcName[iDoProcess - 1];

                    // プロセスによっては、起動後のサブプロセス起動処理の必要有り
                    if (sts == EXT01TASKprocname)
                    {
                        // 起動監視プロセスを起動する
                        SchTaskControl.Instance.ScheduleStart(EXT01MNprocname);

                        // EXT01 also triggers the FVC monitor task. After EXT01 or MSM, the
                        // SERVICE_START_FILE_NAME file is deleted through FileUtility.
                        SchTaskControl.Instance.ScheduleStart(FVCMNprocname);

                        // 起動ファイル削除
                        FileUtility.Instance.FileDelete(Properties.Settings.Default.SERVICE_START_FILE_NAME);
                    }

                    // プロセスによっては、起動後のサブプロセス起動処理の必要有り
                    if (sts == MSMTASKprocname)
                    {
                        // 起動監視プロセスを起動する
                        SchTaskControl.Instance.ScheduleStart(MSMMNprocname);
                        FileUtility.Instance.FileDelete(Properties.Settings.Default.SERVICE_START_FILE_NAME);
                    }

                    // プロセスによっては、起動後のサブプロセス起動処理の必要有り
                    if (sts == BMTASKprocname)
                    {
                        // BM起動監視プロセスを起動する
                        SchTaskControl.Instance.ScheduleStart(BMMNprocname);
                    }

                    // At most one of these monitor tasks is chosen per service, and the single
                    // ScheduleStart call below starts it.
                    string procname = "";
                    if (sts == BRK01TASKprocname)
                    {
                        procname = BRK01MNprocname;
                    }
                    else if (sts == BRK03TASKprocname)
                    {
                        procname = BRK03MNprocname;
                    }
                    else if (sts == EXT06TASKprocname)
                    {
                        procname = EXT06MNprocname;
                    }
                    else if (sts == PPSTASKprocname)
                    {
                        // PPS 有効状態ならばMON起動
                        if (processStartReqCheck(sts) != -1)
                        {
                            // For PPS, the monitor is skipped when processStartReqCheck returns
                            // -1, which happens while PpsEnableCheck is false.
                            procname = PPSMNprocname;
                        }
                    }
                    else if (sts == IOMTASKprocname)
                    {
                        procname = IOMMNprocname;
                    }

                    if (procname != "")
                    {
                        SchTaskControl.Instance.ScheduleStart(procname);
                    }

                    // The status labels are refreshed on the UI thread after each service is
                    // handled.
                    this.Dispatcher.Invoke(new messageDelegate(procStatusSet));

                }
            }
            }
            catch (Exception e)
            {
                // Exceptions, such as a sequence number above 10 indexing past strProcName, are
                // only logged.
                Console.WriteLine("StartProcExe: " + e.Message);
            }
            // Reached on every path. It closes the wait window so that the click handler can
            // resume.
            waitDispOffByThread();

        }

        /// <summary>
        /// 全プロセス停止完了待ち
        /// </summary>
        /// <param name="strSeqProc">[in/out] 停止待ちプロセス名</param>
        /// <returns>true:全プロセス停止完了  false:タイムアウト</returns>
        private bool allProcStopCheck(ref string[] strSeqProc)
        {
            // Waits until every name recorded in strSeqProc reports Stopped, clearing each entry
            // once it has stopped. Entries are indexed by slot, process number minus one, the same
            // way as strProcName.
            long s = DateTime.Now.Ticks;
            long n = s;
            bool rsts = true;
            int pcnt = 0;
            long maxwait = 0;

            string waitTime = Properties.Settings.Default.PROCESS_WAIT_TIME;
            string[] c = waitTime.Split(',');
            TimeSpan cntWaitTime = new TimeSpan(Convert.ToInt32(c[0]), Convert.ToInt32(c[1]), Convert.ToInt32(c[2]), Convert.ToInt32(c[3]), Convert.ToInt32(c[4]));

            maxwait = cntWaitTime.Ticks;

            while (true)
            {
                pcnt = 0;
                string msg = "";

                for (int i = 0; i < strSeqProc.Length; i++)
                {
                    if (strSeqProc[i] != "")
                    {
                        // A service whose status query fails is not counted as pending, so it
                        // cannot hold up the wait, but its entry stays set.
                        if (processStatusMessageGet(strProcName[i], ref msg))
                        {
                            ServiceController sc = new ServiceController(strSeqProc[i]);
                            if (sc.Status == ServiceControllerStatus.Stopped)
                            {
                                // Once an entry is cleared, later rounds and the final call in
                                // StopProcExe skip it.
                                strSeqProc[i] = "";
                            }
                            else
                            {
                                pcnt++;
                            }

                        }
                    }
                }
                // Exits as soon as nothing is pending, before any sleep, so an empty list returns
                // true at once.
                if (pcnt == 0)
                {
                    // 全部のプロセスが停止完了
                    break;
                }

                // プロセスステータス表示更新
                this.Dispatcher.Invoke(new messageDelegate(procStatusSet));

                n = DateTime.Now.Ticks;

                // The deadline comes from PROCESS_WAIT_TIME and is measured from entry. For
                // example, 0,0,2,0,0 allows about two minutes of one-second rounds, after which
                // false is returned and the names still running remain in strSeqProc.
                if (s + maxwait < n)
                {
                    // プロセス待ちのタイムアウト
                    rsts = false;
                    break;
                }

                // Any exception from Sleep, such as ThreadInterruptedException, is swallowed and
                // the loop continues.
                try
                {
                    // スレッドを待機
                    Thread.Sleep(1000);
                }
                catch
                {
                }
            }
            
            return rsts;
        }

        /// <summary>
        /// プロセス停止処理
        /// </summary>
        /// <param name="args">[in] 停止順設定</param>
        private void StopProcExe(object args)
        {
            // Worker body for Stop. It follows the stop order and stops the companion monitor
            // tasks before each main service. It records each service it asked to stop in
            // strSeqProc, so stop completion can be awaited.
            object[] wArgs = (object[])args;
            short[] wSeqB = (short[])wArgs[0];
            // Ten slots indexed like strProcName. An empty entry means there is nothing to wait
            // for in that slot.
            string[] strSeqProc = new string[SEL_PROC10];
            int iSl;
            bool bwRc = false;
            string EXT01MNprocname = Properties.Settings.Default.EXT01_MONITOR_TASK;            // EXT01監視プロセス
            string EXT01TASKprocname = Properties.Settings.Default.EXT01_TASK;                  // EXT01プロセス
            string MSMMNprocname = Properties.Settings.Default.MSM_MONITOR_TASK;                // MSM監視プロセス
            string MSMTASKprocname = Properties.Settings.Default.MSM_TASK;                      // MSMプロセス
            string BMMNprocname = Properties.Settings.Default.BM_MONITOR_TASK;                  // BM起動監視プロセス
            string BMTASKprocname = Properties.Settings.Default.BM_TASK;                        // BMプロセス
            string FVCMNprocname = Properties.Settings.Default.FVC_MONITOR_TASK;                // FVC監視プロセス
            string BRK01MNprocname = Properties.Settings.Default.BRK01_MONITOR_TASK;            // BRK01監視プロセス
            string BRK03MNprocname = Properties.Settings.Default.BRK03_MONITOR_TASK;            // BRK03監視プロセス
            string EXT06MNprocname = Properties.Settings.Default.EXT06_MONITOR_TASK;            // EXT06監視プロセス
            string PPSMNprocname = Properties.Settings.Default.PPS_MONITOR_TASK;                // PPS監視プロセス
            string IOMMNprocname = Properties.Settings.Default.IOM_MONITOR_TASK;                // IOM監視プロセス
            string BRK01TASKprocname = Properties.Settings.Default.BRK01_TASK;                  // BRK01プロセス
            string BRK03TASKprocname = Properties.Settings.Default.BRK03_TASK;                  // BRK03プロセス
            string EXT06TASKprocname = Properties.Settings.Default.EXT06_TASK;                  // EXT06プロセス
            string PPSTASKprocname = Properties.Settings.Default.PPS_TASK;                      // PPSプロセス
            string IOMTASKprocname = Properties.Settings.Default.IOM_TASK;                      // IOMプロセス
            string REDISTASKprocname = Properties.Settings.Default.REDIS_TASK;                  // Redisプロセス
            // 初期化
            for (int i = 0; i < strSeqProc.Length; i++ )
            {
                strSeqProc[i] = "";
            }

            bwRc = false;
            short cntStart = 1;

            // Same range choice as StartProcExe. With the default order 10 to 1, slot 3 is found
            // at position 8, and only that position runs.
            if (iDoProcess == 0)     // 停止順に全プロセス行う
            {
                iSl = MAX_PROCESS_NUM;
            }
            else                                        // 選択プロセスのみ行う
            {
                iSl = 0;
                foreach (short wP in wSeqB)
                {
                    if (iDoProcess == wP)
                    {
                        iSl = cntStart;
                        break;
                    }
                    cntStart++;
                }
            }

            try
            {
            for (; cntStart <= iSl; cntStart++)
            {
                iDoProcess = wSeqB[cntStart - 1];
                if (iDoProcess > 0)
                {
                    // Before Redis is stopped, the services already asked to stop must reach
                    // Stopped. A timeout ends the loop without stopping Redis, and the final wait
                    // below still runs.
                    string chkproc = strProcName[iDoProcess - 1];
                    // 停止前のプロセス状態チェック
                    if (chkproc == REDISTASKprocname)
                    {
                        // Redis以外を先に停止処理完了を待つ
                        bwRc = allProcStopCheck(ref strSeqProc);
                        if (!bwRc)
                        {
                            // タイムアウト
                            break;
                        }
                    }

                    // プロセスによっては、停止前のサブプロセス停止処理の必要有り
                    if (chkproc == EXT01TASKprocname)
                    {
                        // 起動監視プロセスを停止する
                        SchTaskControl.Instance.ScheduleStop(EXT01MNprocname);

                        // FVC監視プロセスを停止する
                        SchTaskControl.Instance.ScheduleStop(FVCMNprocname);
                    }

                    // プロセスによっては、停止前のサブプロセス停止処理の必要有り
                    if (chkproc == MSMTASKprocname)
                    {
                        // 起動監視プロセスを停止する
                        SchTaskControl.Instance.ScheduleStop(MSMMNprocname);
                    }

                    // プロセスによっては、停止前のサブプロセス停止処理の必要有り
                    if (chkproc == BMTASKprocname)
                    {
                        // 起動プロセスを停止する
                        SchTaskControl.Instance.ScheduleStop(BMMNprocname);

                    }

                    // Monitor tasks are stopped before their main service. Unlike the start path,
                    // the PPS monitor is stopped without checking PpsEnableCheck.
                    string procname = "";
                    if (chkproc == BRK01TASKprocname)
                    {
                        procname = BRK01MNprocname;
                    }
                    else if (chkproc == BRK03TASKprocname)
                    {
                        procname = BRK03MNprocname;
                    }
                    else if (chkproc == EXT06TASKprocname)
                    {
                        procname = EXT06MNprocname;
                    }
                    else if (chkproc == PPSTASKprocname)
                    {
                        procname = PPSMNprocname;
                    }
                    else if (chkproc == IOMTASKprocname)
                    {
                        procname = IOMMNprocname;
                    }

                    if (procname != "")
                    {
                        SchTaskControl.Instance.ScheduleStop(procname);
                    }

                    // processStop only requests the stop. The name is recorded on the next line
                    // even when the request failed, so the final wait covers it.
                    bwRc = processStop(strProcName[iDoProcess - 1]);
                    strSeqProc[iDoProcess - 1] = strProcName[iDoProcess - 1];
                    this.Dispatcher.Invoke(new messageDelegate(procStatusSet)); // 表示更新

                    // A refused or failed stop ends the sequence, but the final wait and the
                    // window close below still run.
                    if (bwRc == false)
                    {
                        break;
                    }
                }
            }
            }
            catch (Exception e)
            {
                // Only logged; control falls through to the final wait.
                Console.WriteLine("StopProcExe: " + e.Message);
            }

            // Runs whether the loop finished, broke early or threw, waiting up to
            // PROCESS_WAIT_TIME for every recorded service.
            bwRc = allProcStopCheck(ref strSeqProc);

            this.Dispatcher.Invoke(new messageDelegate(procStatusSet)); // 表示更新
            // Closes the wait window so that the Stop click handler can re-enable the buttons.
            waitDispOffByThread();
        }

        /// <summary>
        /// プロセス処理待ち
        /// </summary>
        /// <param name="msg">[in] 表示メッセージ</param>
        private void waitDispOn(string msg)
        {
            // Runs on the UI thread and blocks until the window closes. MessageProc is assigned
            // before ShowDialog, so that waitDispOff, when the worker invokes it, has a window to
            // close.
            MessageProc = new ProcessMessageWindow(msg);
            MessageProc.ShowDialog();
        }
        
        /// <summary>
        /// プロセス処理待ち
        /// </summary>
        private void waitDispOffByThread()
        {
            try
            {
                // Invoke blocks the worker until waitDispOff has run on the UI thread. Failures
                // are only logged.
                this.Dispatcher.Invoke(new messageDelegate(waitDispOff));
            }
            catch (Exception e)
            {
                Console.WriteLine("waitDispOffByThread: " + e.Message);
            }
        }

        /// <summary>
        /// プロセス処理待ち解除
        /// </summary>
        private void waitDispOff()
        {
            try
            {
                // Closing the dialog returns control to StartProcSub or StopProcSub. tbkLog is
                // shown only when the run left an HTTP port error, as when processStart refused
                // the HTTP server task.
                MessageProc.Close();
                if(httpErrMsg != "")
                {
                    tbkLog.Visibility = Visibility.Visible;
                }
                else
                {
                    tbkLog.Visibility = Visibility.Collapsed;
                }
                tbkLog.Text = httpErrMsg;
            }
            catch (Exception e)
            {
                // A null MessageProc or a close failure is only logged, and the log text is then
                // left unchanged.
                Console.WriteLine("waitDispOff: " + e.Message);
            }
        }
        #endregion
    }
}
