/*
 * A WPF user control that lets an operator pick which data sets to clear. Each selected set is
 * cleared on its own BackgroundWorker, with a progress bar and an OK/NG label for each task. Every
 * task owns a WorkerInfo field: the work-set step sets its procFlag to STS_MOVE before any worker
 * starts, and its completion handler sets it back to STS_NON on the UI thread. Each completion
 * handler then calls dataInitEndCheck, so the last task to finish shows any failures and
 * re-enables the controls. The Broker section appears only when the BROKER_IP and FACE_IP settings
 * hold the same non-empty value.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using ASF900UtilityTool.Utility;
using ASF900UtilityTool.Utility.DataBaseUnit;

using Ionic.Zip;
using ASF900UtilityTool.Common;
using CydeRio.Utilities.SystemUnit;

namespace ASF900UtilityTool.UserControls
{
    /// <summary>
    /// UCDataInitialize.xaml の相互作用ロジック
    /// </summary>
    public partial class UCDataInitialize : UserControl
    {
        /// <summary>
        /// Text that a worker writes into procResult and that its completion handler copies into
        /// the task's status label. dataInitFailedCheck lists a task only when its procResult
        /// equals RESULT_NG.
        /// </summary>
        const string RESULT_NON = "";
        const string RESULT_OK = "OK";
        const string RESULT_NG = "NG";

        // プログレスカウント
        const Int32 PROGCNTMAX = 250000;
        /// <summary>
        /// Every progress bar uses 0 to PROGCNTMAX as its range, and workers pass raw counts to
        /// ReportProgress rather than percentages. The first report of PROGCNTDIV therefore fills
        /// 10000 / 250000 = 4 percent of a bar, and the last report of PROGCNTMAX fills it
        /// completely.
        /// </summary>
        const Int32 PROGCNTDIV = 10000;
        
        // 処理ステータス
        public enum Status
        {
            /// <summary>
            /// Stored in WorkerInfo.procFlag and resultFlag after a cast to Int16.
            /// dataInitEndCheckSub treats only STS_MOVE as still running; every other value counts
            /// as finished.
            /// </summary>
            STS_NON = 0,            // 待機中
            STS_MOVE = 1,           // 実行中
            STS_OK = 2,             // データ初期化正常終了
            STS_NG = 3              // データ初期化異常終了
        }
        // プロセスモード
        public enum Mode
        {
            /// <summary>
            /// procHandleInit writes None into procMode when it resets a handle. The remaining
            /// values name one task each, matching the handle fields declared below.
            /// </summary>
            None = 0,
            MddbIndex = 1,
            RegistData = 2,
            TmpRcvData = 3,
            AlarmHistory = 4,
            AlarmMatchData = 5,
            CameraData = 6,
            TerminalData = 7,
            BrkAlarmMatchData = 8,
            BrkCameraData = 9,
            BrkTerminalData = 10,
        }

        /// <summary>
        /// State for one task. Because this is a struct, the handle fields below change in place
        /// only because they are fields of this class and are passed by ref to the helpers. Copying
        /// one into a local or a by-value parameter, as dataInitEndCheckSub does, gives a copy
        /// whose changes would not reach the field.
        /// </summary>
        public struct WorkerInfo
        {
            /// <summary>
            /// STS_MOVE from the work-set step until the task's completion handler runs, then
            /// STS_NON. This is the only field the end-of-run check reads.
            /// </summary>
            public Int16 procFlag;
            /// <summary>
            /// Set to STS_OK or STS_NG inside DoWork on the worker thread, at the same point as
            /// procResult.
            /// </summary>
            public Int16 resultFlag;
            public Int16 procMode;                      // 処理モード
            /// <summary>
            /// Written by DoWork as RESULT_OK or RESULT_NG, and shown in the task's label by its
            /// completion handler.
            /// </summary>
            public string procResult;                   // 処理結果
            /// <summary>
            /// A new BackgroundWorker is created on every start of the task, replacing the earlier
            /// reference. procHandleInit sets it back to null.
            /// </summary>
            public BackgroundWorker Worker;             // ワーカー
        }

        // ファイルパス
        const String SRC_FILE_PATH = "C:/ASF900/mddb/msm/00_face_init";
        const String DST_FILE_PATH = "C:/ASF900/batch/msm";
        /// <summary>
        /// An alarm image folder whose full path contains this text is skipped when the alarm match
        /// task renames folders. The test is an ordinal, case-sensitive Contains.
        /// </summary>
        const string UNREG_PATH_NAME = "unregist";
        
        /// <summary>
        /// One handle per task, each paired with its own start method, DoWork, ProgressChanged and
        /// RunWorkerCompleted handlers. The handles are reset when the control is built and again
        /// at the start of every run, before the selected ones are marked STS_MOVE.
        /// </summary>
        private WorkerInfo hdlMddbIndex = new WorkerInfo();             // データベースセットアップ処理ハンドル
        private WorkerInfo hdlRegistData = new WorkerInfo();            // 登録系データ初期化処理ハンドル
        private WorkerInfo hdlTmpRcvData = new WorkerInfo();            // 一時受信系データ初期化処理ハンドル
        private WorkerInfo hdlAlarmHistory = new WorkerInfo();          // 警報履歴データ初期化処理ハンドル
        private WorkerInfo hdlAlarmMatchData = new WorkerInfo();        // 警報照合依頼データ初期化処理ハンドル
        private WorkerInfo hdlCameraData = new WorkerInfo();            // カメラ情報データ初期化処理ハンドル
        private WorkerInfo hdlTerminalData = new WorkerInfo();          // 端末情報データ初期化処理ハンドル
        private WorkerInfo hdlBrkAlarmMatchData = new WorkerInfo();     // 警報照合依頼データ初期化(on Broker)処理ハンドル
        private WorkerInfo hdlBrkCameraData = new WorkerInfo();         // カメラ情報データ初期化(on Broker)処理ハンドル
        private WorkerInfo hdlBrkTerminalData = new WorkerInfo();       // 端末情報データ初期化(on Broker)処理ハンドル

        /// <summary>
        /// The handles are reset before the view is set up, so the control starts idle: no handle
        /// marked running, labels blank, default boxes ticked and bars at zero.
        /// </summary>
        public UCDataInitialize()
        {
            // Must come first, because the setup calls that follow write to the labels, checkboxes
            // and progress bars that it creates.
            InitializeComponent();

            // 処理ハンドル初期化
            procHandleInit();

            // 初期フォームの設定
            procViewInit();
        }

        // Onload
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Visibility of the Broker section depends on settings, so it is decided at load. When
            // the check fails, the Broker boxes are also unticked. dataBrokerInitWorkSet reads
            // IsChecked whether or not a box is visible, so this keeps a hidden box from adding
            // Broker tasks to a run.
            if (masterServerCheck())
            {
                checkBoxBrokerEnable();
                buttonBrokerResetEnabe();
            }
            else
            {
                checkBoxBrokerSyncUncheck();
                checkBoxBrokerDisable();
                buttonBrokerResetDisabe();
            }
        }

        /// <summary>
        /// Masterの存在チェック
        /// </summary>
        private bool masterServerCheck()
        {
            // True only when BROKER_IP is not empty and equals FACE_IP as a plain string
            // comparison. An empty BROKER_IP gives false even when FACE_IP is also empty, because
            // the equality test is then skipped.
            bool chkFlag = false;

            if (Properties.Settings.Default.BROKER_IP != string.Empty)
            {
                if (Properties.Settings.Default.BROKER_IP == Properties.Settings.Default.FACE_IP)
                {
                    chkFlag = true;
                }
            }
            return chkFlag;
        }

        /// <summary>
        /// 処理ハンドル初期化
        /// </summary>
        private void procHandleInit()
        {
            // Resets the Face handles first, then the Broker handles. hdlTmpRcvData belongs to
            // neither group and is reset by dataFaceInitWorkSet.
            procFaceHandleInit();
            procBrokerHandleInit();
        }

        /// <summary>
        /// Faceの処理ハンドル初期化
        /// </summary>
        private void procFaceHandleInit()
        {
            procFaceDataHandleInit();
            procFaceSyncHandleInit();
        }
        
        /// <summary>
        /// Faceのデータ初期化処理ハンドル初期化
        /// </summary>
        private void procFaceDataHandleInit()
        {
            // The Face data group covers the database setup, registration data and alarm history
            // handles.
            procHandleInit(ref hdlMddbIndex);
            procHandleInit(ref hdlRegistData);
            procHandleInit(ref hdlAlarmHistory);
        }

        /// <summary>
        /// Faceの同期処理ハンドル初期化
        /// </summary>
        private void procFaceSyncHandleInit()
        {
            // The Face sync group covers the alarm match, camera and terminal handles. Each has a
            // Broker twin reset in procBrokerSyncHandleInit.
            procHandleInit(ref hdlAlarmMatchData);
            procHandleInit(ref hdlCameraData);
            procHandleInit(ref hdlTerminalData);
        }

        /// <summary>
        /// Brokerの処理ハンドル初期化
        /// </summary>
        private void procBrokerHandleInit()
        {
            procBrokerSyncHandleInit();
        }

        /// <summary>
        /// Brokerの同期処理ハンドル初期化
        /// </summary>
        private void procBrokerSyncHandleInit()
        {
            // The Broker handles mirror the three Face sync handles, and their workers call the
            // same table classes with a different argument.
            procHandleInit(ref hdlBrkAlarmMatchData);
            procHandleInit(ref hdlBrkCameraData);
            procHandleInit(ref hdlBrkTerminalData);
        }
        
        /// <summary>
        /// 処理ハンドル初期化
        /// </summary>
        /// <param name="hdl"></param>
        private void procHandleInit(ref WorkerInfo hdl)
        {
            // Returns a handle to its idle state. resultFlag is left untouched, so it keeps the
            // value from a previous run until the next worker overwrites it. The ref parameter is
            // what lets these writes reach the field instead of a copy.
            hdl.procFlag = (Int16)Status.STS_NON;
            hdl.procMode = (Int16)Mode.None;
            hdl.procResult = RESULT_NON;
            hdl.Worker = null;
        }

        /// <summary>
        /// 処理ハンドルフラグ設定
        /// </summary>
        /// <param name="hdl"></param>
        /// <param name="flag"></param>
        private void procHandleFlagSet(ref WorkerInfo hdl, Int16 flag)
        {
            // Writes procFlag only. The work-set step calls it with STS_MOVE for each task whose
            // box is ticked.
            hdl.procFlag = flag;
        }

        #region Viewの設定

        /// <summary>
        /// Viewの初期設定
        /// </summary>
        private void procViewInit()
        {
            // 状況ラベルの初期化
            labelOkInit();

            // チェックボックスの初期化
            checkBoxInit();

            // プログレスバーの初期化
            progressBarInit();
        }

        /// <summary>
        /// 状況ラベルを初期化
        /// </summary>
        private void labelOkInit()
        {
            /* Faceの動作状況 */
            labelOkFaceInit();

            /* Brokerの動作状況 */
            labelOkBrokerInit();
        }
        
        /// <summary>
        /// Faceの状況ラベルを初期化
        /// </summary>
        private void labelOkFaceInit()
        {
            /* Faceのデータ初期化 */
            labelOkFaceDataInit();

            /* Faceの同期設定 */
            labelOkFaceSyncInit();
        }

        /// <summary>
        /// Faceのデータ初期化の状況ラベルを初期化
        /// </summary>
        private void labelOkFaceDataInit()
        {
            // [検索対象登録情報の初期化]のラベル
            lblFaceSearchDataOk.Text = string.Empty;
            // [警報履歴情報の初期化]のラベル
            lblAlarmHistoryOk.Text = string.Empty;
        }
        
        /// <summary>
        /// Faceの同期設定の状況ラベルを初期化
        /// </summary>
        private void labelOkFaceSyncInit()
        {
            // [警報照合依頼情報の初期化]のラベル
            lblAlarmMatchDataOk.Text = string.Empty;
            // [カメラ情報の初期化]のラベル
            lblCameraDataOk.Text = string.Empty;
            // [端末情報の初期化]のラベル
            lblTerminalDataOk.Text = string.Empty;
        }
        
        /// <summary>
        /// Brokerの状況ラベルを初期化
        /// </summary>
        private void labelOkBrokerInit()
        {
            /* 同期設定 */

            // [警報照合依頼情報の初期化]のラベル
            lblBrkAlarmMatchDataOk.Text = string.Empty;
            // [カメラ情報の初期化]のラベル
            lblBrkCameraDataOk.Text = string.Empty;
            // [端末情報の初期化]のラベル
            lblBrkTerminalDataOk.Text = string.Empty;
        }
        
        /// <summary>
        /// チェックボックスを初期化
        /// </summary>
        private void checkBoxInit()
        {
            // Faceのチェックボックス
            checkBoxFaceInit();

            // Brokerのチェックボックス
            checkBoxBrokerInit();
        }

        /// <summary>
        /// Faceのチェックボックスを初期化
        /// </summary>
        private void checkBoxFaceInit()
        {
            // Faceのデータ初期化
            checkBoxFaceDataInit();

            // Faceの同期設定
            checkBoxFaceSyncInit();
        }

        /// <summary>
        /// Faceのデータ初期化のチェックボックスを初期化
        /// </summary>
        private void checkBoxFaceDataInit()
        {
            // [検索対象登録情報の初期化]のチェックボックス
            cbFaceSearchDataInit.IsChecked = true;
            // [警報履歴情報の初期化]のチェックボックス
            cbAlarmHistory.IsChecked = false;
        }

        /// <summary>
        /// Faceの同期設定のチェックボックスを初期化
        /// </summary>
        private void checkBoxFaceSyncInit()
        {
            // [警報照合依頼情報の初期化]のチェックボックス
            cbAlarmMatchData.IsChecked = false;
            // [カメラ情報の初期化]のチェックボックス
            cbCameraData.IsChecked = false;
            // [端末情報の初期化]のチェックボックス
            cbTerminalData.IsChecked = false;
        }

        /// <summary>
        /// Brokerのチェックボックスを初期化
        /// </summary>
        private void checkBoxBrokerInit()
        {
            // Brokerの同期設定
            checkBoxBrokerSyncInit();
        }
        
        /// <summary>
        /// Brokerの同期設定のチェックボックスを初期化
        /// </summary>
        private void checkBoxBrokerSyncInit()
        {
            checkBoxBrokerSyncUncheck();
        }

        /// <summary>
        /// Brokerの同期設定のチェックボックスを初期化
        /// </summary>
        private void checkBoxBrokerSyncUncheck()
        {
            // [警報照合依頼情報の初期化]のチェックボックス
            cbBrkAlarmMatchData.IsChecked = false;
            // [カメラ情報の初期化]のチェックボックス
            cbBrkCameraData.IsChecked = false;
            // [端末情報の初期化]のチェックボックス
            cbBrkTerminalData.IsChecked = false;
        }
        
        /// <summary>
        /// Brokerのチェックボックスを使用不可
        /// </summary>
        private void checkBoxBrokerDisable()
        {
            /* OBJECTのVisibilityをCollapsedに設定 */
            // [警報照合依頼システムの初期化]のチェックボックス
            this.cbBrkAlarmMatchData.Visibility = System.Windows.Visibility.Collapsed;
            // [カメラ情報の初期化]のチェックボックス
            this.cbBrkCameraData.Visibility = System.Windows.Visibility.Collapsed;
            // [端末情報の初期化]のチェックボックス
            this.cbBrkTerminalData.Visibility = System.Windows.Visibility.Collapsed;
            // [警報照合依頼システムの初期化]のプログレスバー
            this.pgbBrkAlarmMatchData.Visibility = System.Windows.Visibility.Collapsed;
            // [カメラ情報の初期化]のプログレスバー
            this.pgbBrkCameraData.Visibility = System.Windows.Visibility.Collapsed;
            // [端末情報の初期化]のプログレスバー
            this.pgbBrkTerminalData.Visibility = System.Windows.Visibility.Collapsed;
            // [受止め基盤の初期化処理]のラベル
            this.lblBrokerDataInit.Visibility = System.Windows.Visibility.Collapsed;
            // BROKERのラベル
            this.lblBrokerServer.Visibility = System.Windows.Visibility.Collapsed;
            // [受止め基盤データ初期化]グループ
            this.brdBroker.Visibility = System.Windows.Visibility.Collapsed;

            /* チェックボックスを使用不可に設定 */
            // [警報照合依頼システムの初期化]のチェックボックス
            this.cbBrkAlarmMatchData.IsEnabled = false;
            // [カメラ情報の初期化]のチェックボックス
            this.cbBrkCameraData.IsEnabled = false;
            // [端末情報の初期化]のチェックボックス
            this.cbBrkTerminalData.IsEnabled = false;
        }
        
        /// <summary>
        /// Brokerのチェックボックスを使用可能
        /// </summary>
        private void checkBoxBrokerEnable()
        {
            /* OBJECTのVisibilityをVisibleに設定 */
            // [警報照合依頼システムの初期化]のチェックボックス
            this.cbBrkAlarmMatchData.Visibility = System.Windows.Visibility.Visible;
            // [カメラ情報の初期化]のチェックボックス
            this.cbBrkCameraData.Visibility = System.Windows.Visibility.Visible;
            // [端末情報の初期化]のチェックボックス
            this.cbBrkTerminalData.Visibility = System.Windows.Visibility.Visible;
            // [警報照合依頼システムの初期化]のプログレスバー
            this.pgbBrkAlarmMatchData.Visibility = System.Windows.Visibility.Visible;
            // [カメラ情報の初期化]のプログレスバー
            this.pgbBrkCameraData.Visibility = System.Windows.Visibility.Visible;
            // [端末情報の初期化]のプログレスバー
            this.pgbBrkTerminalData.Visibility = System.Windows.Visibility.Visible;
            // [受止め基盤の初期化処理]のラベル
            this.lblBrokerDataInit.Visibility = System.Windows.Visibility.Visible;
            // BROKERのラベル
            this.lblBrokerServer.Visibility = System.Windows.Visibility.Visible;
            // [受止め基盤データ初期化]グループ
            this.brdBroker.Visibility = System.Windows.Visibility.Visible;

            /* チェックボックスを使用可能に設定 */
            // [警報照合依頼システムの初期化]のチェックボックス
            this.cbBrkAlarmMatchData.IsEnabled = true;
            // [カメラ情報の初期化]のチェックボックス
            this.cbBrkCameraData.IsEnabled = true;
            // [端末情報の初期化]のチェックボックス
            this.cbBrkTerminalData.IsEnabled = true;
        }
        
        /// <summary>
        /// プログレスバーを初期化
        /// </summary>
        private void progressBarInit()
        {
            // Faceのプログレスバー
            progressBarFaceInit();

            // Brokerのプログレスバー
            progressBarBrokerInit();
        }
        
        /// <summary>
        /// Faceのプログレスバーを初期化
        /// </summary>
        private void progressBarFaceInit()
        {
            // Faceのデータ初期化
            progressBarFaceDataInit();

            // Faceの同期設定
            progressBarFaceSyncInit();
        }

        /// <summary>
        /// Faceのデータ初期化のプログレスバーを初期化
        /// </summary>
        private void progressBarFaceDataInit()
        {
            // [検索対象登録情報の初期化]のプログレスバー
            progressBarFaceSearchDataInit();

            // [警報履歴情報の初期化]のプログレスバー
            progressBarFaceAlarmHistoryInit();
        }

        /// <summary>
        /// Faceの同期設定のプログレスバーを初期化
        /// </summary>
        private void progressBarFaceSyncInit()
        {
            // [警報照合依頼情報の初期化]のプログレスバー
            progressBarFaceAlarmMatchDataInit();

            // [カメラ情報の初期化]のプログレスバー
            progressBarFaceCameraDataInit();

            // [端末情報の初期化]のプログレスバー
            progressBarFaceTerminalDataInit();
        }
        
        /// <summary>
        /// Brokerのプログレスバーを初期化
        /// </summary>
        private void progressBarBrokerInit()
        {
            // Brokerの同期設定
            progressBarBrokerSyncInit();
        }
        
        /// <summary>
        /// Brokerの同期設定のプログレスバーを初期化
        /// </summary>
        private void progressBarBrokerSyncInit()
        {
            // [警報照合依頼情報の初期化]のプログレスバー
            progressBarBrokerAlarmMatchDataInit();

            // [カメラ情報の初期化]のプログレスバー
            progressBarBrokerCameraDataInit();

            // [端末情報の初期化]のプログレスバー
            progressBarBrokerTerminalDataInit();
        }
        
        /// <summary>
        /// [検索対象登録情報の初期化]のプログレスバー
        /// </summary>
        private void progressBarFaceSearchDataInit()
        {
            // Sets the range to 0 to PROGCNTMAX and empties the bar. The task's start method calls
            // this again just before its worker starts, so a repeated run begins from zero.
            this.pgbFaceSearchData.Minimum = 0;
            this.pgbFaceSearchData.Maximum = PROGCNTMAX;
            this.pgbFaceSearchData.Value = 0;
        }

        /// <summary>
        /// [検索対象登録情報の初期化]のプログレスバーの進捗を設定
        /// </summary>
        /// <param name="val">進捗値</param>
        private void progressBarFaceSearchDataValue(int val)
        {
            // Receives raw ProgressPercentage values that go up to PROGCNTMAX. The bar's Maximum
            // must stay equal to PROGCNTMAX for the final report to show a full bar. Any larger
            // value would be outside the range set in the init method.
            this.pgbFaceSearchData.Value = val;
        }

        /// <summary>
        /// [警報履歴情報の初期化]のプログレスバーを初期化
        /// </summary>
        private void progressBarFaceAlarmHistoryInit()
        {
            // Same range as the other bars. The alarm history worker reports only PROGCNTDIV and
            // then PROGCNTMAX, so this bar jumps from 4 percent to full.
            this.pgbAlarmHistory.Minimum = 0;
            this.pgbAlarmHistory.Maximum = PROGCNTMAX;
            this.pgbAlarmHistory.Value = 0;
        }

        /// <summary>
        /// [警報履歴情報の初期化]のプログレスバーの進捗を設定
        /// </summary>
        /// <param name="val">進捗値</param>
        private void progressBarFaceAlarmHistoryValue(int val)
        {
            this.pgbAlarmHistory.Value = val;
        }

        /// <summary>
        /// [警報照合依頼情報の初期化]のプログレスバーを初期化
        /// </summary>
        private void progressBarFaceAlarmMatchDataInit()
        {
            // Used by the Face alarm match task, which reports four steps: 10000, 83333, 166666
            // and 250000.
            this.pgbAlarmMatchData.Minimum = 0;
            this.pgbAlarmMatchData.Maximum = PROGCNTMAX;
            this.pgbAlarmMatchData.Value = 0;
        }

        /// <summary>
        /// [警報照合依頼情報の初期化]のプログレスバーの進捗を設定
        /// </summary>
        /// <param name="val">進捗値</param>
        private void progressBarFaceAlarmMatchDataValue(int val)
        {
            this.pgbAlarmMatchData.Value = val;
        }

        /// <summary>
        /// [カメラ情報の初期化]のプログレスバーを初期化
        /// </summary>
        private void progressBarFaceCameraDataInit()
        {
            // The camera worker has a single database step, so this bar shows only the start and
            // the end.
            this.pgbCameraData.Minimum = 0;
            this.pgbCameraData.Maximum = PROGCNTMAX;
            this.pgbCameraData.Value = 0;
        }

        /// <summary>
        /// [カメラ情報の初期化]のプログレスバーの進捗を設定
        /// </summary>
        /// <param name="val">進捗値</param>
        private void progressBarFaceCameraDataValue(int val)
        {
            this.pgbCameraData.Value = val;
        }

        /// <summary>
        /// [端末情報の初期化]のプログレスバーを初期化
        /// </summary>
        private void progressBarFaceTerminalDataInit()
        {
            // The terminal worker also has a single step, so this bar moves from 4 percent to
            // full.
            this.pgbTerminalData.Minimum = 0;
            this.pgbTerminalData.Maximum = PROGCNTMAX;
            this.pgbTerminalData.Value = 0;
        }

        /// <summary>
        /// [端末情報の初期化]のプログレスバーの進捗を設定
        /// </summary>
        /// <param name="val">進捗値</param>
        private void progressBarFaceTerminalDataValue(int val)
        {
            this.pgbTerminalData.Value = val;
        }
                
        /// <summary>
        /// [警報照合依頼システムデータの初期化]のプログレスバーを初期化
        /// </summary>
        private void progressBarBrokerAlarmMatchDataInit()
        {
            // The Broker bars use the same range and the same reporting pattern as their Face
            // counterparts.
            this.pgbBrkAlarmMatchData.Minimum = 0;
            this.pgbBrkAlarmMatchData.Maximum = PROGCNTMAX;
            this.pgbBrkAlarmMatchData.Value = 0;
        }

        /// <summary>
        /// [警報照合依頼システムデータの初期化]のプログレスバーの進捗を設定
        /// </summary>
        /// <param name="val">進捗値</param>
        private void progressBarBrokerAlarmMatchDataValue(int val)
        {
            this.pgbBrkAlarmMatchData.Value = val;
        }

        /// <summary>
        /// [カメラ情報の初期化]のプログレスバーを初期化
        /// </summary>
        private void progressBarBrokerCameraDataInit()
        {
            // Reset here and again in dataBrokerCameraDataInit before that worker starts.
            this.pgbBrkCameraData.Minimum = 0;
            this.pgbBrkCameraData.Maximum = PROGCNTMAX;
            this.pgbBrkCameraData.Value = 0;
        }

        /// <summary>
        /// [カメラ情報の初期化]のプログレスバーの進捗を設定
        /// </summary>
        /// <param name="val">進捗値</param>
        private void progressBarBrokerCameraDataValue(int val)
        {
            this.pgbBrkCameraData.Value = val;
        }

        /// <summary>
        /// [端末情報の初期化]のプログレスバーを初期化
        /// </summary>
        private void progressBarBrokerTerminalDataInit()
        {
            // Reset here and again in dataBrokerTerminalDataInit before that worker starts.
            this.pgbBrkTerminalData.Minimum = 0;
            this.pgbBrkTerminalData.Maximum = PROGCNTMAX;
            this.pgbBrkTerminalData.Value = 0;
        }

        /// <summary>
        /// [端末情報の初期化]のプログレスバーの進捗を設定
        /// </summary>
        /// <param name="val"></param>
        private void progressBarBrokerTerminalDataValue(int val)
        {
            // Called only from the ProgressChanged handler of the Broker terminal worker, which
            // runs on the UI thread.
            this.pgbBrkTerminalData.Value = val;
        }

        /// <summary>
        /// UI制御不可処理
        /// </summary>
        private void uiControlDisable()
        {
            // Called once a run is confirmed. The buttons and checkboxes come back only through
            // uiControlEnable, which a completion handler calls after dataInitEndCheck reports
            // that no task is still STS_MOVE.
            buttonDisable();
            checkBoxDisable();
        }

        /// <summary>
        /// UI制御可能処理
        /// </summary>
        private void uiControlEnable()
        {
            // Only reached from a RunWorkerCompleted handler, after any failure summary has been
            // closed.
            buttonEnable();
            checkBoxEnable();
        }

        #endregion
        
        #region ボタンイベント関連

        /// <summary>
        /// [初期化]ボタンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnInit_Click(object sender, RoutedEventArgs e)
        {
            // 初期化対象未選択チェック
            if (!cbSelectedParameterCheck())
            {
                // Stopping here matters: with no box ticked, no handle would be marked STS_MOVE
                // and no worker would start. No completion handler would then ever re-enable the
                // controls that uiControlDisable turns off.
                MessageBox.Show("Please Select 'Check Box'", "Warning");
                return;
            }

            // ASFが動作中かチェック
            if (ServiceControl.Instance.serviceRunningCheck() == 1)
            {
                // A return value of 1 is treated as the service running; any other value lets the
                // run continue to the confirmation dialog.
                MessageBox.Show("Warning!! ASF950 server is running.");
                return;
            }
            
            // The confirmation text and its caption are fetched from LangManager by message id.
            // Only OK on that dialog continues to uiControlDisable and dataInit.
            string message = LangManager.Instance.GetMessage(70010107L);
            string caption = LangManager.Instance.GetMessage(10010016L);

            // ダイアログを表示する
            if (MessageBox.Show(message, caption, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk, MessageBoxResult.OK) != MessageBoxResult.OK)
            {
                // キャンセル
                return;
            }
            
            // 処理開始
            uiControlDisable();

            // 全データの初期化
            dataInit();
        }

        /// <summary>
        /// [リセット]ボタンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFaceReset_Click(object sender, RoutedEventArgs e)
        {
            // Faceのチェックボックスの初期化
            checkBoxFaceInit();
        }
        
        /// <summary>
        /// [リセット]ボタンイベント(on Broker)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBrokerReset_Click(object sender, RoutedEventArgs e)
        {
            // Brokerのチェックボックスの初期化
            checkBoxBrokerInit();
        }
        
        /// <summary>
        /// ボタン制御を設定
        /// </summary>
        private void buttonDisable()
        {
            // Used when a run starts, together with checkBoxDisable.
            buttonControl(false);
        }

        /// <summary>
        /// ボタン制御を設定
        /// </summary>
        private void buttonEnable()
        {
            // Used when the last task finishes, together with checkBoxEnable.
            buttonControl(true);
        }

        /// <summary>
        /// ボタンの制御を設定
        /// </summary>
        private void buttonControl(bool status)
        {
            // Changes IsEnabled only. The Broker reset button's Visibility is set separately at
            // load, so a button collapsed there stays hidden even when it is enabled here.
            btnFaceReset.IsEnabled = status;
            btnBrokerReset.IsEnabled = status;
            btnInit.IsEnabled = status;
        }

        /// <summary>
        /// Brokerボタン制御を設定
        /// </summary>
        private void buttonBrokerResetDisabe()
        {
            // Collapsed removes the button from layout as well as hiding it. Disabling it as well
            // keeps it from acting if something makes it visible again.
            btnBrokerReset.Visibility = System.Windows.Visibility.Collapsed;
            btnBrokerReset.IsEnabled = false;
        }

        /// <summary>
        /// Brokerボタンの制御を設定
        /// </summary>
        private void buttonBrokerResetEnabe()
        {
            // Called at load only when masterServerCheck is true, matching the Broker checkboxes
            // being shown.
            btnBrokerReset.Visibility = System.Windows.Visibility.Visible;
            btnBrokerReset.IsEnabled = true;
        }
        #endregion

        #region チェックボックスイベント関連

        /// <summary>
        /// [検索対象登録情報の初期化]チェックボックスイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbMddbIndex_Checked(object sender, RoutedEventArgs e)
        {
            // Each of these Checked handlers funnels into cbFaceData_Checked, so ticking any of
            // them also ticks the alarm history box.
            cbFaceData_Checked();
        }
        
        /// <summary>
        /// [検索対象登録情報の初期化]チェックボックスイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbRegistData_Checked(object sender, RoutedEventArgs e)
        {
            // Same effect as the other Face data handlers: ticks the alarm history box.
            cbFaceData_Checked();
        }

        /// <summary>
        /// [一時受信情報の初期化]チェックボックスイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbTmpRcvData_Checked(object sender, RoutedEventArgs e)
        {
            // Same effect as the other Face data handlers: ticks the alarm history box.
            cbFaceData_Checked();
        }

        /// <summary>
        /// [警報履歴情報の初期化]チェックボックスイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbAlarmHistory_Checked(object sender, RoutedEventArgs e)
        {
            // If the alarm history box is already ticked, the assignment in cbFaceData_Checked
            // leaves IsChecked unchanged. No further Checked event is raised, so this does not
            // loop.
            cbFaceData_Checked();
        }

        /// <summary>
        /// Faceのチェックボックスイベント
        /// </summary>
        private void cbFaceData_Checked()
        {
            // Only ever sets the box to true. Unticking it again is left to the user or to
            // checkBoxFaceDataInit.
            cbAlarmHistory.IsChecked = true;
        }

        /// <summary>
        /// [警報照合依頼情報の初期化]チェックボックスイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbAlarmMatchData_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unticking a Face sync box also unticks its Broker partner, and ticking a Broker box
            // ticks its Face partner. A Broker task can therefore be selected only together with
            // the matching Face task.
            cbBrkAlarmMatchData.IsChecked = false;
        }

        /// <summary>
        /// [カメラ情報の初期化]チェックボックスイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbCameraData_Unchecked(object sender, RoutedEventArgs e)
        {
            // Keeps the Broker camera task from being selected without the Face camera task.
            cbBrkCameraData.IsChecked = false;
        }

        /// <summary>
        /// [端末情報の初期化]チェックボックスイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbTerminalData_Unchecked(object sender, RoutedEventArgs e)
        {
            // Keeps the Broker terminal task from being selected without the Face terminal task.
            cbBrkTerminalData.IsChecked = false;
        }

        /// <summary>
        /// [警報照合依頼情報の初期化]チェックボックスイベント(on Broker)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbBrkAlarmMatchData_Checked(object sender, RoutedEventArgs e)
        {
            // Pairs with cbAlarmMatchData_Unchecked, so the Broker box cannot stay ticked while
            // the Face box is unticked.
            cbAlarmMatchData.IsChecked = true;
        }

        /// <summary>
        /// [カメラ情報の初期化]チェックボックスイベント(on Broker)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbBrkCameraData_Checked(object sender, RoutedEventArgs e)
        {
            // Ticking the Broker camera box pulls in the Face camera box.
            cbCameraData.IsChecked = true;
        }

        /// <summary>
        /// [端末情報の初期化]チェックボックスイベント(on Broker)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbBrkTerminalData_Checked(object sender, RoutedEventArgs e)
        {
            // Ticking the Broker terminal box pulls in the Face terminal box.
            cbTerminalData.IsChecked = true;
        }
        
        /// <summary>
        /// 選択パラメータを確認
        /// </summary>
        /// <returns></returns>
        private bool cbSelectedParameterCheck()
        {
            // IsChecked is a nullable bool, and null == false is false, so a box in the
            // indeterminate state counts as selected here. The work-set step tests == true, so it
            // would not start that box's task.
            bool rtnFlag = true;

            if (cbAlarmHistory.IsChecked == false
                && cbAlarmMatchData.IsChecked == false
                && cbBrkAlarmMatchData.IsChecked == false
                && cbBrkCameraData.IsChecked == false
                && cbBrkTerminalData.IsChecked == false
                && cbCameraData.IsChecked == false
                && cbTerminalData.IsChecked == false
                && cbFaceSearchDataInit.IsChecked == false
                )
            {
                // Reached only when all eight boxes are explicitly false. Returning false stops
                // btnInit_Click before the service check and the confirmation dialog.
                rtnFlag = false;
            }            
            return rtnFlag;
        }
        /// <summary>
        /// チェックボックスを使用不可
        /// </summary>
        private void checkBoxDisable()
        {
            // Keeps the selection fixed while the workers run, since completion handlers and the
            // failure summary read the boxes and their Content.
            checkBoxControl(false);
        }

        /// <summary>
        /// チェックボックスを使用可能
        /// </summary>
        private void checkBoxEnable()
        {
            checkBoxControl(true);
        }

        /// <summary>
        /// チェックボックス制御
        /// </summary>
        private void checkBoxControl(bool status)
        {
            // Sets IsEnabled on the alarm history, alarm match, camera and terminal boxes and on
            // the three Broker boxes. Visibility is not changed here, so Broker boxes collapsed at
            // load stay collapsed.
            cbAlarmHistory.IsEnabled = status;
            cbAlarmMatchData.IsEnabled = status;
            cbBrkAlarmMatchData.IsEnabled = status;
            cbBrkCameraData.IsEnabled = status;
            cbBrkTerminalData.IsEnabled = status;
            cbCameraData.IsEnabled = status;
            cbTerminalData.IsEnabled = status;
        }
        #endregion

        /// <summary>
        /// データ初期化
        /// </summary>
        private void dataInit()
        {
            // データ初期化ワーク設定処理
            dataInitWorkSet();

            /* Faceのデータ初期化 */
            dataFaceInit();

            /* Brokerの同期設定 */
            dataBrokerInit();
        }

        /// <summary>
        /// データ初期化ワーク設定処理
        /// </summary>
        private void dataInitWorkSet()
        {
            /* Faceのデータ初期化ワーク設定 */
            dataFaceInitWorkSet();

            /* Brokerの同期設定 */
            dataBrokerInitWorkSet();
        }

        /// <summary>
        /// Face ワーク設定
        /// </summary>
        private void dataFaceInitWorkSet()
        {
            // ステータス表示初期化
            this.lblFaceSearchDataOk.Text = string.Empty;
            // All eight status labels, Face and Broker, are blanked at the start of a run, so text
            // from an earlier run cannot be read as this run's result. Each label fills again from
            // procResult when its worker completes.
            this.lblAlarmHistoryOk.Text = string.Empty;
            this.lblAlarmMatchDataOk.Text = string.Empty;
            this.lblCameraDataOk.Text = string.Empty;
            this.lblTerminalDataOk.Text = string.Empty;
            this.lblBrkAlarmMatchDataOk.Text = string.Empty;
            this.lblBrkCameraDataOk.Text = string.Empty;
            this.lblBrkTerminalDataOk.Text = string.Empty;

            // プログレス初期化
            this.progressBarInit();

            // 処理種別フラグ初期化
            procHandleInit(ref this.hdlMddbIndex);
            // Every Face handle returns to STS_NON before the ticked ones are set to STS_MOVE. A
            // task that is not selected this run therefore cannot keep dataInitEndCheck waiting.
            procHandleInit(ref this.hdlRegistData);
            procHandleInit(ref this.hdlTmpRcvData);
            procHandleInit(ref this.hdlAlarmHistory);
            procHandleInit(ref this.hdlAlarmMatchData);
            procHandleInit(ref this.hdlCameraData);
            procHandleInit(ref this.hdlTerminalData);

            // 各データ処理フラグの設定
            // 検索対象登録情報
            if (this.cbFaceSearchDataInit.IsChecked == true)
            {
                // The search-data box maps to hdlRegistData. The flags are set before any worker
                // starts because the completion handlers judge the run finished solely from these
                // flags.
                procHandleFlagSet(ref hdlRegistData, (Int16)Status.STS_MOVE);
            }

            // 警報履歴情報
            if (this.cbAlarmHistory.IsChecked == true)
            {
                // Ticked automatically whenever one of the Face data boxes is checked, so it is
                // usually set alongside the registration data task.
                procHandleFlagSet(ref hdlAlarmHistory, (Int16)Status.STS_MOVE);
            }

            // 警報照合依頼情報
            if (this.cbAlarmMatchData.IsChecked == true)
            {
                // The Face alarm match task also clears the import folder and renames the alarm
                // image folders, not only the table.
                procHandleFlagSet(ref hdlAlarmMatchData, (Int16)Status.STS_MOVE);
            }

            // カメラ情報
            if (this.cbCameraData.IsChecked == true)
            {
                procHandleFlagSet(ref hdlCameraData, (Int16)Status.STS_MOVE);
            }

            // 端末情報
            if (this.cbTerminalData.IsChecked == true)
            {
                procHandleFlagSet(ref hdlTerminalData, (Int16)Status.STS_MOVE);
            }
        }

        /// <summary>
        /// Broker ワーク設定
        /// </summary>
        private void dataBrokerInitWorkSet()
        {
            /* 同期設定ワーク設定処理 */
            procHandleInit(ref hdlBrkAlarmMatchData);       // 警報照合依頼データ初期化処理(on Broker)ハンドル
            // The Broker handles are reset and flagged separately, after the Face handles. Both
            // groups are marked before dataFaceInit starts the first worker.
            procHandleInit(ref hdlBrkCameraData);           // カメラ情報データ初期化処理(on Broker)ハンドル
            procHandleInit(ref hdlBrkTerminalData);         // 端末情報データ初期化処理(on Broker)ハンドル

            // 警報照合依頼情報(on Broker)
            if (this.cbBrkAlarmMatchData.IsChecked == true)
            {
                // Can be set only when the Face alarm match box is also ticked, because of the
                // checkbox pairing handlers.
                procHandleFlagSet(ref hdlBrkAlarmMatchData, (Int16)Status.STS_MOVE);
            }

            // カメラ情報(on Broker)
            if (this.cbBrkCameraData.IsChecked == true)
            {
                // Paired with the Face camera flag through the checkbox handlers.
                procHandleFlagSet(ref hdlBrkCameraData, (Int16)Status.STS_MOVE);
            }

            // 端末情報(on Broker)
            if (this.cbBrkTerminalData.IsChecked == true)
            {
                // Paired with the Face terminal flag through the checkbox handlers.
                procHandleFlagSet(ref hdlBrkTerminalData, (Int16)Status.STS_MOVE);
            }

        }
        
        /// <summary>
        /// データ初期化の終了チェック
        /// </summary>
        /// <returns>true：終了、false：データ初期化中</returns>
        private bool dataInitEndCheck()
        {
            // Returns false at the first handle still at STS_MOVE. Example: with search data and
            // alarm history selected, whichever worker finishes first clears its own flag, finds
            // the other still STS_MOVE and returns false. The second clears its flag, every check
            // passes, the failure summary is shown, and true lets that handler re-enable the
            // controls.
            bool rtn = false;

            // データベースセットアップ
            if (!dataInitEndCheckSub(hdlMddbIndex))
            {
                // The remaining handles need not be checked once one task is known to be running.
                return rtn; // 初期化中断
            }

            // 登録系データの初期化
            if (!dataInitEndCheckSub(hdlRegistData))
            {
                return rtn; // 初期化中断
            }

            // 一時受信系データの初期化
            if (!dataInitEndCheckSub(hdlTmpRcvData))
            {
                return rtn; // 初期化中断
            }

            // 警報履歴情報の初期化
            if (!dataInitEndCheckSub(hdlAlarmHistory))
            {
                return rtn; // 初期化中断
            }

            // 警報照合依頼情報の初期化
            if (!dataInitEndCheckSub(hdlAlarmMatchData))
            {
                return rtn; // 初期化中断
            }

            // カメラ情報の初期化
            if (!dataInitEndCheckSub(hdlCameraData))
            {
                return rtn; // 初期化中断
            }

            // 端末情報の初期化
            if (!dataInitEndCheckSub(hdlTerminalData))
            {
                return rtn; // 初期化中断
            }
            // 警報照合依頼情報の初期化(on Broker)
            if (!dataInitEndCheckSub(hdlBrkAlarmMatchData))
            {
                return rtn; // 初期化中断
            }

            // カメラ情報の初期化(on Broker)
            if (!dataInitEndCheckSub(hdlBrkCameraData))
            {
                return rtn; // 初期化中断
            }

            // 端末情報の初期化(on Broker)
            if (!dataInitEndCheckSub(hdlBrkTerminalData))
            {
                // Reaching past this point means no handle is STS_MOVE. Completion handlers all
                // run on the UI thread one at a time, so only the last one to finish gets here.
                return rtn; // 初期化中断
            }

            // 初期化異常が検出されていないかチェック
            dataInitFailedCheck();

            // リターン
            return true;  // 初期化完了
        }

        /// <summary>
        /// データ初期化の終了チェック サブ
        /// </summary>
        /// <returns>true：終了、false：データ初期化中</returns>
        private bool dataInitEndCheckSub(WorkerInfo hdl)
        {
            // Receives a copy of the handle and only reads it. Only STS_MOVE counts as unfinished,
            // so STS_NON and any other stored value count as done.
            bool rtn = false;

            if (hdl.procFlag != (short)Status.STS_NON)
            {
                // 処理中？
                if (hdl.procFlag == (short)Status.STS_MOVE)
                {
                    // 初期化中断
                    return rtn;
                }
            }
            // A handle that was never flagged for this run is at STS_NON after the work-set reset,
            // so it counts as finished.
            return true;
        }

        /// <summary>
        /// 処理失敗時のメッセージ表示
        /// </summary>
        private void dataInitFailedCheck()
        {
            // Builds one line per failed task from the alarm history, alarm match, camera and
            // terminal handles and the three Broker handles. Each line uses the checkbox Content
            // as the task name. Example: if camera and Broker terminal report NG, the text is the
            // heading, a line ' -- ' plus the camera box content, a line for the Broker terminal
            // box, then the log hint.
            string NgInitMessage = string.Empty;

            // 警報履歴情報
            if (hdlAlarmHistory.procResult == RESULT_NG)
            {
                // Content is an object, and string concatenation calls its ToString, so the box
                // caption appears when Content is text.
                NgInitMessage = NgInitMessage + Environment.NewLine + " -- " + this.cbAlarmHistory.Content;
            }

            // 警報照合依頼情報
            if (hdlAlarmMatchData.procResult == RESULT_NG)
            {
                NgInitMessage = NgInitMessage + Environment.NewLine + " -- " + this.cbAlarmMatchData.Content;
            }

            // カメラ情報
            if (hdlCameraData.procResult == RESULT_NG)
            {
                NgInitMessage = NgInitMessage + Environment.NewLine + " -- " + this.cbCameraData.Content;
            }

            // 端末情報
            if (hdlTerminalData.procResult == RESULT_NG)
            {
                NgInitMessage = NgInitMessage + Environment.NewLine + " -- " + this.cbTerminalData.Content;
            }

            // 警報照合依頼情報(on Broker)
            if (hdlBrkAlarmMatchData.procResult == RESULT_NG)
            {
                NgInitMessage = NgInitMessage + Environment.NewLine + " -- " + this.cbBrkAlarmMatchData.Content;
            }

            // カメラ情報(on Broker)
            if (hdlBrkCameraData.procResult == RESULT_NG)
            {
                NgInitMessage = NgInitMessage + Environment.NewLine + " -- " + this.cbBrkCameraData.Content;
            }

            // 端末情報(on Broker)
            if (hdlBrkTerminalData.procResult == RESULT_NG)
            {
                NgInitMessage = NgInitMessage + Environment.NewLine + " -- " + this.cbBrkTerminalData.Content;
            }

            // エラー発生時
            if (NgInitMessage != string.Empty)
            {
                // This Windows Forms MessageBox blocks until it is dismissed, and dataInitEndCheck
                // returns true only afterwards. The controls are re-enabled only once the user has
                // closed the summary.
                System.Windows.Forms.MessageBox.Show("Data Initialize failed!!" + NgInitMessage +
                    Environment.NewLine + "Please check './logMonitor.txt' file.",
                    "Initialize",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }
        
        /// <summary>
        /// Faceのデータ初期化
        /// </summary>
        private void dataFaceInit()
        {
            // Faceのデータ初期化
            dataFaceDataInit();

            // Faceの同期設定
            dataFaceSyncInit();
        }
        
        /// <summary>
        /// Faceのデータ初期化
        /// </summary>
        private void dataFaceDataInit()
        {
            // [検索対象登録情報の初期化]
            if (cbFaceSearchDataInit.IsChecked == true)
            {
                // The start calls are made in order, but each worker runs on its own background
                // thread, so nothing orders their completions.
                dataFaceRegistDataInit();
            }

            // [警報履歴情報の初期化]
            if (cbAlarmHistory.IsChecked == true)
            {
                // Started right after the registration task and may finish before it. The end
                // check does not depend on which finishes first.
                dataFaceAlarmHistoryInit();
            }
        }
        
        /// <summary>
        /// Faceの同期設定
        /// </summary>
        private void dataFaceSyncInit()
        {
            // [警報照合依頼情報の初期化]
            if (cbAlarmMatchData.IsChecked == true)
            {
                // Each start method resets its own progress bar before creating its worker.
                dataFaceAlarmMatchDataInit();
            }

            // [カメラ情報の初期化]
            if (cbCameraData.IsChecked == true)
            {
                dataFaceCameraDataInit();
            }

            // [端末情報の初期化]
            if (cbTerminalData.IsChecked == true)
            {
                // The three Face sync tasks run alongside the Face data tasks. All of them are
                // already flagged, so none can finish the run early.
                dataFaceTerminalDataInit();
            }
        }

        /// <summary>
        /// Brokerの同期設定
        /// </summary>
        private void dataBrokerInit()
        {
            // Brokerの同期設定
            dataBrokerSyncInit();
        }

        /// <summary>
        /// Brokerの同期設定
        /// </summary>
        private void dataBrokerSyncInit()
        {
            // [警報照合依頼情報の初期化](on Broker)
            if (cbBrkAlarmMatchData.IsChecked == true)
            {
                // Broker tasks start after every Face task has been started, but may finish before
                // them.
                dataBrokerAlarmMatchDataInit();
            }
            
            // [カメラ情報の初期化](on Broker)
            if (cbBrkCameraData.IsChecked == true)
            {
                dataBrokerCameraDataInit();
            }

            // [端末情報の初期化](on Broker)
            if (cbBrkTerminalData.IsChecked == true)
            {
                // Same pattern as the Face tasks, using the Broker bar and label.
                dataBrokerTerminalDataInit();
            }
        }

        // データベースセットアップ
        private void dataFaceMddbIndexInit()
        {
            // A new worker is created on each start, so handlers from an earlier run are never
            // attached to it twice.
            hdlMddbIndex.Worker = new System.ComponentModel.BackgroundWorker();
            hdlMddbIndex.Worker.DoWork += new DoWorkEventHandler(dataFaceMddbIndex_DoWork);
            hdlMddbIndex.Worker.ProgressChanged += new ProgressChangedEventHandler(dataFaceMddbIndex_ProgressChanged);
            hdlMddbIndex.Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dataFaceMddbIndex_RunWorkerCompleted);
            // Set before RunWorkerAsync because ReportProgress throws InvalidOperationException
            // when WorkerReportsProgress is false, and DoWork calls it.
            hdlMddbIndex.Worker.WorkerReportsProgress = true;
            hdlMddbIndex.Worker.RunWorkerAsync();
        }

        // データベースセットアップの処理
        private void dataFaceMddbIndex_DoWork(object sender, DoWorkEventArgs e)
        {
            // The ProgressChanged handler for this task is empty, so this report and the final one
            // move no bar.
            hdlMddbIndex.Worker.ReportProgress(PROGCNTDIV);
            string errMessage = string.Empty;
            // A return value of 0 is taken as success; any other value sets NG.
            if (MddbIndex.Instance.MddbIndexInitialize(ref errMessage) == 0)
            {
                // OK
                hdlMddbIndex.resultFlag = (Int16)Status.STS_OK;
                hdlMddbIndex.procResult = RESULT_OK;
            }
            else
            {
                // NG
                hdlMddbIndex.resultFlag = (Int16)Status.STS_NG;
                hdlMddbIndex.procResult = RESULT_NG;
            }
            hdlMddbIndex.Worker.ReportProgress(PROGCNTMAX);
        }
        // データベースセットアップの更新
        private void dataFaceMddbIndex_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        // データベースセットアップの完了
        private void dataFaceMddbIndex_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // 終了フラグを設定
            hdlMddbIndex.procFlag = (Int16)Status.STS_NON;
            // The flag is cleared before the check so this task counts as finished. Unlike the
            // other completion handlers, this one writes no status label.
            if (dataInitEndCheck()) // データ初期化が終了したかチェック
            {
                // 終了していたら
                uiControlEnable();
            }
        }
        
        // 検索対象登録情報の初期化
        private void dataFaceRegistDataInit()
        {
            // The bar is reset again here, so it starts from zero at the moment the worker begins,
            // after progressBarInit has already run in the work-set step.
            progressBarFaceSearchDataInit();

            // Same set-up order as the other start methods: create the worker, attach handlers,
            // enable progress reporting, then RunWorkerAsync.
            hdlRegistData.Worker = new System.ComponentModel.BackgroundWorker();
            hdlRegistData.Worker.DoWork += new DoWorkEventHandler(dataFaceRegistData_DoWork);
            hdlRegistData.Worker.ProgressChanged += new ProgressChangedEventHandler(dataFaceRegistData_ProgressChanged);
            hdlRegistData.Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dataFaceRegistData_RunWorkerCompleted);
            hdlRegistData.Worker.WorkerReportsProgress = true;
            hdlRegistData.Worker.RunWorkerAsync();
        }
        
        // 検索対象登録情報の初期化 処理
        private void dataFaceRegistData_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a background thread. The handle fields it writes are read later by the
            // completion handler on the UI thread.
            hdlRegistData.Worker.ReportProgress(PROGCNTDIV);

            // Stays true unless the database setup call returns non-zero.
            bool errWK = true;  // DB成功可フラグ
            string errMessage = string.Empty;

            // データベースセットアップ
            if (MddbIndex.Instance.MddbIndexInitialize(ref errMessage) != 0)
            {
                errWK = false;  // DB失敗
            }

            // 83333 is one third of PROGCNTMAX (250000 / 3, truncated) and 166666 below is two
            // thirds, so the bar advances in thirds across the three steps.
            hdlRegistData.Worker.ReportProgress(83333);

            string errMessage1 = string.Empty;
            // The deletes run even when the setup step failed. Each step's result is kept
            // separately and combined at the end.
            bool err1 = DbFaceMdData.Instance.DeleteDb(ref errMessage1);     // DBテーブルFaceMdData削除

            hdlRegistData.Worker.ReportProgress(166666);

            string errMessage2 = string.Empty;
            bool err2 = DbRegistWork.Instance.DeleteDb(ref errMessage2);     // DBテーブルRegistWork削除

            // & on bools evaluates all three operands. The result is OK only when setup returned 0
            // and both deletes returned true.
            if (err1 & err2 & errWK)
            {
                // OK
                hdlRegistData.resultFlag = (Int16)Status.STS_OK;
                hdlRegistData.procResult = RESULT_OK;
            }
            else
            {
                // NG
                hdlRegistData.resultFlag = (Int16)Status.STS_NG;
                hdlRegistData.procResult = RESULT_NG;
            }
            // Sent after the result fields are set, so the full bar never appears before
            // procResult holds this run's value.
            hdlRegistData.Worker.ReportProgress(PROGCNTMAX);
        }

        // 検索対象登録情報の初期化 更新
        private void dataFaceRegistData_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressChanged is raised on the UI thread when RunWorkerAsync is called from it,
            // which is why the bar can be set directly. e.ProgressPercentage carries the raw count
            // passed to ReportProgress.
            progressBarFaceSearchDataValue(e.ProgressPercentage);
        }
        // 検索対象登録情報の初期化 完了
        private void dataFaceRegistData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cleared before the end check so this task no longer counts as running.
            hdlRegistData.procFlag = (Int16)Status.STS_NON;
            // RunWorkerCompleted runs after DoWork has returned, so procResult holds whatever
            // DoWork stored, or the reset value if DoWork ended before storing one.
            this.lblFaceSearchDataOk.Text = hdlRegistData.procResult;
            if (dataInitEndCheck()) // データ初期化が終了したかチェック
            {
                // 終了していたら
                uiControlEnable();
            }
        }
        
        // 一時受信情報の初期化
        private void dataFaceTmpRcvDataInit()
        {
            // Created the same way as the other tasks. This handle is reset in the work-set step
            // but never flagged STS_MOVE there.
            hdlTmpRcvData.Worker = new System.ComponentModel.BackgroundWorker();
            hdlTmpRcvData.Worker.DoWork += new DoWorkEventHandler(dataFaceTmpRcvData_DoWork);
            hdlTmpRcvData.Worker.ProgressChanged += new ProgressChangedEventHandler(dataFaceTmpRcvData_ProgressChanged);
            hdlTmpRcvData.Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dataFaceTmpRcvData_RunWorkerCompleted);
            hdlTmpRcvData.Worker.WorkerReportsProgress = true;
            hdlTmpRcvData.Worker.RunWorkerAsync();
        }

        // 一時受信情報の初期化 処理
        private void dataFaceTmpRcvData_DoWork(object sender, DoWorkEventArgs e)
        {
            // The ProgressChanged handler for this task is empty, so these reports update no bar.
            hdlTmpRcvData.Worker.ReportProgress(PROGCNTDIV);

            string errMessage = string.Empty;
            // The bool from DeleteDb decides the result, and errMessage is shared by both deletes.
            bool err1 = DbTmpReceiveInfo.Instance.DeleteDb(ref errMessage);                     // DBテーブルTmpReceiveInfo削除

            // 125000 is half of PROGCNTMAX and marks the point between the two deletes.
            hdlTmpRcvData.Worker.ReportProgress(125000);

            // Runs even when the first delete failed. Both results are combined with & afterwards.
            bool err2 = DbTmpReceiveInfoProcessHistory.Instance.DeleteDb(ref errMessage);       // DBテーブルTmpReceiveInfoProcessHistory削除

            if (err1 & err2)
            {
                // OK
                hdlTmpRcvData.resultFlag = (Int16)Status.STS_OK;
                hdlTmpRcvData.procResult = RESULT_OK;
            }
            else
            {
                // NG
                hdlTmpRcvData.resultFlag = (Int16)Status.STS_NG;
                hdlTmpRcvData.procResult = RESULT_NG;
            }
            hdlTmpRcvData.Worker.ReportProgress(PROGCNTMAX);
        }

        // 一時受信情報の初期化 更新
        private void dataFaceTmpRcvData_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        // 一時受信情報の初期化 完了
        private void dataFaceTmpRcvData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // 終了フラグを設定
            hdlTmpRcvData.procFlag = (Int16)Status.STS_NON;

            // Like the other completion handlers, this one re-enables the controls only when the
            // check finds no task left STS_MOVE.
            if (dataInitEndCheck()) // データ初期化が終了したかチェック
            {
                // 終了していたら
                uiControlEnable();
            }
        }
        
        // 警報履歴情報の初期化
        private void dataFaceAlarmHistoryInit()
        {
            // Resets this bar before the worker starts, so it shows only this run's progress.
            progressBarFaceAlarmHistoryInit();

            hdlAlarmHistory.Worker = new System.ComponentModel.BackgroundWorker();
            hdlAlarmHistory.Worker.DoWork += new DoWorkEventHandler(dataFaceAlarmHistory_DoWork);
            hdlAlarmHistory.Worker.ProgressChanged += new ProgressChangedEventHandler(dataFaceAlarmHistory_ProgressChanged);
            hdlAlarmHistory.Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dataFaceAlarmHistory_RunWorkerCompleted);
            hdlAlarmHistory.Worker.WorkerReportsProgress = true;
            hdlAlarmHistory.Worker.RunWorkerAsync();
        }

        // 警報履歴情報の初期化 処理
        private void dataFaceAlarmHistory_DoWork(object sender, DoWorkEventArgs e)
        {
            hdlAlarmHistory.Worker.ReportProgress(PROGCNTDIV);

            // Called without an argument, unlike the alarm match, camera and terminal deletes.
            bool err1 = DbRtAlarmHistory.Instance.DeleteDb();                   // DBテーブルRtAlarmHistory削除

            if (err1)
            {
                // OK
                hdlAlarmHistory.resultFlag = (Int16)Status.STS_OK;
                hdlAlarmHistory.procResult = RESULT_OK;
            }
            else
            {
                // NG
                hdlAlarmHistory.resultFlag = (Int16)Status.STS_NG;
                hdlAlarmHistory.procResult = RESULT_NG;
            }
            hdlAlarmHistory.Worker.ReportProgress(PROGCNTMAX);
        }

        // 警報履歴情報の初期化 更新
        private void dataFaceAlarmHistory_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Moves the alarm history bar by the raw count sent from DoWork.
            progressBarFaceAlarmHistoryValue(e.ProgressPercentage);
        }
        // 警報履歴情報の初期化 完了
        private void dataFaceAlarmHistory_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // 終了フラグを設定
            hdlAlarmHistory.procFlag = (Int16)Status.STS_NON;
            // Shows the result text stored by DoWork once the worker is done.
            this.lblAlarmHistoryOk.Text = hdlAlarmHistory.procResult;
            if (dataInitEndCheck()) // データ初期化が終了したかチェック
            {
                // 終了していたら
                uiControlEnable();
            }
        }
        
        // 警報照合依頼情報の初期化
        private void dataFaceAlarmMatchDataInit()
        {
            // Resets the bar first, since this task reports four steps across the full range.
            progressBarFaceAlarmMatchDataInit();

            hdlAlarmMatchData.Worker = new System.ComponentModel.BackgroundWorker();
            hdlAlarmMatchData.Worker.DoWork += new DoWorkEventHandler(dataFaceAlarmMatchData_DoWork);
            hdlAlarmMatchData.Worker.ProgressChanged += new ProgressChangedEventHandler(dataFaceAlarmMatchData_ProgressChanged);
            hdlAlarmMatchData.Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dataFaceAlarmMatchData_RunWorkerCompleted);
            hdlAlarmMatchData.Worker.WorkerReportsProgress = true;
            hdlAlarmMatchData.Worker.RunWorkerAsync();
        }

        // 警報照合依頼情報の初期化 処理
        private void dataFaceAlarmMatchData_DoWork(object sender, DoWorkEventArgs e)
        {
            // The first of four reports: 10000, 83333, 166666 and 250000.
            hdlAlarmMatchData.Worker.ReportProgress(PROGCNTDIV);

            // FViles取込フォルダ初期化処理
            bool err1 = false;

            try
            {
                // Deletes only files directly inside FVILES_PATH; GetFiles without a search option
                // does not look into subfolders, and folders are left in place. If the folder is
                // missing or a file cannot be deleted, the exception ends the loop, files already
                // deleted stay deleted, and err1 remains false.
                DirectoryInfo dirInfo = new DirectoryInfo(Properties.Settings.Default.FVILES_PATH);
                foreach (FileInfo f in dirInfo.GetFiles())
                {
                    f.Delete();                        // 処理対象ファイル削除
                }
                err1 = true;
            }
            catch (Exception)
            {}
            
            // One third of the bar, reached after the import-folder step whether it succeeded or
            // not.
            hdlAlarmMatchData.Worker.ReportProgress(83333);

            // 保存先アラーム画像蓄積フォルダ初期化処理
            bool err2 = false;
            try
            {
                string pathName = string.Empty;
                // If imageAlarmPathGet returns false, no folder is touched and err2 stays false.
                if (DbParameterInfo.Instance.imageAlarmPathGet(ref pathName))
                {
                    // The timestamp is taken once before the loop, so every folder renamed in this
                    // run gets the same suffix. It is an underscore followed by year, month, day,
                    // hour, minute, second and hundredths, sixteen digits in all.
                    string nowDateTime = DateTime.Now.ToString("_yyyyMMddHHmmssff");
                    // Only the immediate subfolders of pathName are renamed, and files directly in
                    // pathName are not touched.
                    foreach (string directoryName in System.IO.Directory.GetDirectories(pathName))
                    {
                        // GetDirectories returns full paths, so the test runs against the whole
                        // path. If pathName itself contains the text, no folder is renamed;
                        // otherwise a folder is skipped when its own name contains it.
                        if (!directoryName.Contains(UNREG_PATH_NAME))
                        {
                            string newDirectoryName = directoryName + nowDateTime;
                            // Folders are renamed rather than deleted, so their contents stay on
                            // disk under the suffixed name.
                            System.IO.Directory.Move(directoryName, newDirectoryName);
                        }
                    }
                    err2 = true;
                }
            }
            catch (Exception ex)
            {
                // A failure midway leaves the folders renamed so far as they are. err2 stays false
                // and the message goes only to the console.
                Console.WriteLine(ex.Message);
            }

            hdlAlarmMatchData.Worker.ReportProgress(166666);
            
            // The Broker alarm match task calls the same DeleteDb with "BRK" instead of "OMM".
            bool err3 = DbRtAlarmMatchingInfo.Instance.DeleteDb("OMM"); // DBテーブルRtAlarmMatchingInfo削除

            // All three steps have run by this point. NG is stored if any one of them failed.
            if (err3 && err2 && err1)
            {
                // OK
                hdlAlarmMatchData.resultFlag = (Int16)Status.STS_OK;
                hdlAlarmMatchData.procResult = RESULT_OK;
            }
            else
            {
                // NG
                hdlAlarmMatchData.resultFlag = (Int16)Status.STS_NG;
                hdlAlarmMatchData.procResult = RESULT_NG;
            }
            hdlAlarmMatchData.Worker.ReportProgress(PROGCNTMAX);
        }

        // 警報照合依頼情報の初期化 更新
        private void dataFaceAlarmMatchData_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Moves the Face alarm match bar through its four reported steps.
            progressBarFaceAlarmMatchDataValue(e.ProgressPercentage);
        }
        // 警報照合依頼情報の初期化 完了
        private void dataFaceAlarmMatchData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The flag is cleared first, then the label is set, and then the end check decides
            // whether this was the last task.
            hdlAlarmMatchData.procFlag = (Int16)Status.STS_NON;
            this.lblAlarmMatchDataOk.Text = hdlAlarmMatchData.procResult;
            if (dataInitEndCheck()) // データ初期化が終了したかチェック
            {
                // 終了していたら
                uiControlEnable();
            }
        }
        
        // カメラ情報の初期化
        private void dataFaceCameraDataInit()
        {
            // A single database step follows, so this bar shows only the start and end reports.
            progressBarFaceCameraDataInit();

            hdlCameraData.Worker = new System.ComponentModel.BackgroundWorker();
            hdlCameraData.Worker.DoWork += new DoWorkEventHandler(dataFaceCameraData_DoWork);
            hdlCameraData.Worker.ProgressChanged += new ProgressChangedEventHandler(dataFaceCameraData_ProgressChanged);
            hdlCameraData.Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dataFaceCameraData_RunWorkerCompleted);
            hdlCameraData.Worker.WorkerReportsProgress = true;
            hdlCameraData.Worker.RunWorkerAsync();
        }

        // カメラ情報の初期化 処理
        private void dataFaceCameraData_DoWork(object sender, DoWorkEventArgs e)
        {
            hdlCameraData.Worker.ReportProgress(PROGCNTDIV);

            // Called with "OMM" here and with "BRK" by the Broker camera task. Its bool result
            // alone decides OK or NG.
            if (DbCameraInfo.Instance.DeleteDb("OMM"))            // DBテーブルCameraInfo削除
            {
                // OK
                hdlCameraData.resultFlag = (Int16)Status.STS_OK;
                hdlCameraData.procResult = RESULT_OK;
            }
            else
            {
                // NG
                hdlCameraData.resultFlag = (Int16)Status.STS_NG;
                hdlCameraData.procResult = RESULT_NG;
            }
            hdlCameraData.Worker.ReportProgress(PROGCNTMAX);
        }

        // カメラ情報の初期化 更新
        private void dataFaceCameraData_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Moves the Face camera bar by the raw count sent from DoWork.
            progressBarFaceCameraDataValue(e.ProgressPercentage);
        }
        // カメラ情報の初期化 完了
        private void dataFaceCameraData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            hdlCameraData.procFlag = (Int16)Status.STS_NON;
            // Shows OK or NG for the Face camera task.
            this.lblCameraDataOk.Text = hdlCameraData.procResult;
            if (dataInitEndCheck()) // データ初期化が終了したかチェック
            {
                // 終了していたら
                uiControlEnable();
            }
        }
        
        // 端末情報の初期化
        private void dataFaceTerminalDataInit()
        {
            // Resets the Face terminal bar before starting its worker.
            progressBarFaceTerminalDataInit();

            hdlTerminalData.Worker = new System.ComponentModel.BackgroundWorker();
            hdlTerminalData.Worker.DoWork += new DoWorkEventHandler(dataFaceTerminalData_DoWork);
            hdlTerminalData.Worker.ProgressChanged += new ProgressChangedEventHandler(dataFaceTerminalData_ProgressChanged);
            hdlTerminalData.Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dataFaceTerminalData_RunWorkerCompleted);
            hdlTerminalData.Worker.WorkerReportsProgress = true;
            hdlTerminalData.Worker.RunWorkerAsync();
        }

        // 端末情報の初期化 処理
        private void dataFaceTerminalData_DoWork(object sender, DoWorkEventArgs e)
        {
            hdlTerminalData.Worker.ReportProgress(PROGCNTDIV);

            // Called with "OMM" here and with "BRK" by the Broker terminal task.
            if (DbTerminalInfo.Instance.DeleteDb("OMM"))          // DBテーブルTerminalInfo削除
            {
                // OK
                hdlTerminalData.resultFlag = (Int16)Status.STS_OK;
                hdlTerminalData.procResult = RESULT_OK;
            }
            else
            {
                // NG
                hdlTerminalData.resultFlag = (Int16)Status.STS_NG;
                hdlTerminalData.procResult = RESULT_NG;
            }
            hdlTerminalData.Worker.ReportProgress(PROGCNTMAX);
        }

        // 端末情報の初期化 更新
        private void dataFaceTerminalData_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Moves the Face terminal bar by the raw count sent from DoWork.
            progressBarFaceTerminalDataValue(e.ProgressPercentage);
        }
        // 端末情報の初期化 完了
        private void dataFaceTerminalData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            hdlTerminalData.procFlag = (Int16)Status.STS_NON;
            // Shows OK or NG for the Face terminal task.
            this.lblTerminalDataOk.Text = hdlTerminalData.procResult;
            if (dataInitEndCheck()) // データ初期化が終了したかチェック
            {
                // 終了していたら
                uiControlEnable();
            }
        }


        // 警報照合依頼情報の初期化(on Broker)
        private void dataBrokerAlarmMatchDataInit()
        {
            // Started only when the Broker alarm match box is ticked, which also forces the Face
            // alarm match box on.
            progressBarBrokerAlarmMatchDataInit();

            hdlBrkAlarmMatchData.Worker = new System.ComponentModel.BackgroundWorker();
            hdlBrkAlarmMatchData.Worker.DoWork += new DoWorkEventHandler(dataBrokerAlarmMatchData_DoWork);
            hdlBrkAlarmMatchData.Worker.ProgressChanged += new ProgressChangedEventHandler(dataBrokerAlarmMatchData_ProgressChanged);
            hdlBrkAlarmMatchData.Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dataBrokerAlarmMatchData_RunWorkerCompleted);
            hdlBrkAlarmMatchData.Worker.WorkerReportsProgress = true;
            hdlBrkAlarmMatchData.Worker.RunWorkerAsync();
        }

        // 警報照合依頼情報の初期化(on Broker) 処理
        private void dataBrokerAlarmMatchData_DoWork(object sender, DoWorkEventArgs e)
        {
            // Unlike the Face alarm match task, this one does no folder work: it makes one table
            // call only.
            hdlBrkAlarmMatchData.Worker.ReportProgress(PROGCNTDIV);

            // The "BRK" argument marks this call apart from the Face call, which passes "OMM" to
            // the same method.
            if (DbRtAlarmMatchingInfo.Instance.DeleteDb("BRK"))           // DBテーブルRtAlarmMatchingInfo削除
            {
                // OK
                hdlBrkAlarmMatchData.resultFlag = (Int16)Status.STS_OK;
                hdlBrkAlarmMatchData.procResult = RESULT_OK;
            }
            else
            {
                // NG
                hdlBrkAlarmMatchData.resultFlag = (Int16)Status.STS_NG;
                hdlBrkAlarmMatchData.procResult = RESULT_NG;
            }
            hdlBrkAlarmMatchData.Worker.ReportProgress(PROGCNTMAX);
        }

        // 警報照合依頼情報の初期化(on Broker) 更新
        private void dataBrokerAlarmMatchData_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Moves the Broker alarm match bar, which is visible only when the Broker section was
            // shown at load.
            progressBarBrokerAlarmMatchDataValue(e.ProgressPercentage);
        }
        // 警報照合依頼情報の初期化(on Broker) 完了
        private void dataBrokerAlarmMatchData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            hdlBrkAlarmMatchData.procFlag = (Int16)Status.STS_NON;
            // Shows this task's result in the Broker alarm match label, which the work-set step
            // blanked at the start of the run.
            this.lblBrkAlarmMatchDataOk.Text = hdlBrkAlarmMatchData.procResult;
            if (dataInitEndCheck()) // データ初期化が終了したかチェック
            {
                // 終了していたら
                uiControlEnable();
            }
        }
        
        // カメラ情報の初期化(on Broker)
        private void dataBrokerCameraDataInit()
        {
            // Resets the Broker camera bar before starting its worker.
            progressBarBrokerCameraDataInit();

            hdlBrkCameraData.Worker = new System.ComponentModel.BackgroundWorker();
            hdlBrkCameraData.Worker.DoWork += new DoWorkEventHandler(dataBrokerCameraData_DoWork);
            hdlBrkCameraData.Worker.ProgressChanged += new ProgressChangedEventHandler(dataBrokerCameraData_ProgressChanged);
            hdlBrkCameraData.Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dataBrokerCameraData_RunWorkerCompleted);
            hdlBrkCameraData.Worker.WorkerReportsProgress = true;
            hdlBrkCameraData.Worker.RunWorkerAsync();
        }

        // カメラ情報の初期化(on Broker) 処理
        private void dataBrokerCameraData_DoWork(object sender, DoWorkEventArgs e)
        {
            hdlBrkCameraData.Worker.ReportProgress(PROGCNTDIV);

            // Same table call as the Face camera task, with "BRK" as the argument.
            if (DbCameraInfo.Instance.DeleteDb("BRK"))            // DBテーブルCameraInfo削除
            {
                // OK
                hdlBrkCameraData.resultFlag = (Int16)Status.STS_OK;
                hdlBrkCameraData.procResult = RESULT_OK;
            }
            else
            {
                // NG
                hdlBrkCameraData.resultFlag = (Int16)Status.STS_NG;
                hdlBrkCameraData.procResult = RESULT_NG;
            }
            hdlBrkCameraData.Worker.ReportProgress(PROGCNTMAX);
        }

        // カメラ情報の初期化(on Broker) 更新
        private void dataBrokerCameraData_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Moves the Broker camera bar by the raw count sent from DoWork.
            progressBarBrokerCameraDataValue(e.ProgressPercentage);
        }
        // カメラ情報の初期化(on Broker) 完了
        private void dataBrokerCameraData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            hdlBrkCameraData.procFlag = (Int16)Status.STS_NON;
            // Shows OK or NG for the Broker camera task.
            this.lblBrkCameraDataOk.Text = hdlBrkCameraData.procResult;
            if (dataInitEndCheck()) // データ初期化が終了したかチェック
            {
                // 終了していたら
                uiControlEnable();
            }
        }
        
        // 端末情報の初期化(on Broker)
        private void dataBrokerTerminalDataInit()
        {
            // Resets the Broker terminal bar before starting its worker.
            progressBarBrokerTerminalDataInit();

            hdlBrkTerminalData.Worker = new System.ComponentModel.BackgroundWorker();
            hdlBrkTerminalData.Worker.DoWork += new DoWorkEventHandler(dataBrokerTerminalData_DoWork);
            hdlBrkTerminalData.Worker.ProgressChanged += new ProgressChangedEventHandler(dataBrokerTerminalData_ProgressChanged);
            hdlBrkTerminalData.Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(dataBrokerTerminalData_RunWorkerCompleted);
            hdlBrkTerminalData.Worker.WorkerReportsProgress = true;
            hdlBrkTerminalData.Worker.RunWorkerAsync();
        }

        // 端末情報の初期化(on Broker) 処理
        private void dataBrokerTerminalData_DoWork(object sender, DoWorkEventArgs e)
        {
            hdlBrkTerminalData.Worker.ReportProgress(PROGCNTDIV);

            // Same table call as the Face terminal task, with "BRK" as the argument.
            if (DbTerminalInfo.Instance.DeleteDb("BRK"))          // DBテーブルTerminalInfo削除
            {
                // OK
                hdlBrkTerminalData.resultFlag = (Int16)Status.STS_OK;
                hdlBrkTerminalData.procResult = RESULT_OK;
            }
            else
            {
                // NG
                hdlBrkTerminalData.resultFlag = (Int16)Status.STS_NG;
                hdlBrkTerminalData.procResult = RESULT_NG;
            }
            hdlBrkTerminalData.Worker.ReportProgress(PROGCNTMAX);
        }

        // 端末情報の初期化(on Broker) 更新
        private void dataBrokerTerminalData_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Moves the Broker terminal bar by the raw count sent from DoWork.
            progressBarBrokerTerminalDataValue(e.ProgressPercentage);
        }
        // 端末情報の初期化(on Broker) 完了
        private void dataBrokerTerminalData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            hdlBrkTerminalData.procFlag = (Int16)Status.STS_NON;
            // Shows OK or NG for the Broker terminal task. When this handler is the last to
            // finish, the end check shows the summary and the controls return.
            this.lblBrkTerminalDataOk.Text = hdlBrkTerminalData.procResult;
            if (dataInitEndCheck()) // データ初期化が終了したかチェック
            {
                // 終了していたら
                uiControlEnable();
            }
        }
    }
}
