/*
 * Implements a WPF dialog that adds a new IO unit or edits an existing one, together with its list
 * of relations (camera, output bit, dwell time), and saves both to the BRK PostgreSQL database.
 * The constructor copies the caller's tables and fills the combo boxes. In edit mode it also loads
 * the unit and its relation rows into _tmpIoactTable, a working table whose Operation column marks
 * each row as unchanged, added, updated or deleted. AddAction, UpdateAction and DeleteAction edit
 * only that working table and rebuild the list view through IoActionMapping. btnAddSub validates
 * the form, writes the unit row, reads back its ID when adding, then replays the marked relation
 * rows in one transaction; after a successful save btnAdd_Click reloads the tables from the
 * database so the working state starts clean. The flag fChangeByCode is raised while the code
 * itself sets controls, so the selection handlers ignore those changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Npgsql;

using A9EKM_SME_XT01;

using CydeRio.Utilities;
using CydeRio.Utilities.DataBaseUnit;
using CydeRio.MapView;

namespace CydeRio.SubWindows
{
    /// <summary>
    /// IOUnitAdd.xaml の相互作用ロジック
    /// </summary>
    public partial class IOUnitAdd : Window
    {
        // 動作モードを明示
        private const int OPE_MODE_ADD = 0;                     // モード：追加
        /// <summary>
        /// The constructor's mode is compared with these two values. Any value other than
        /// OPE_MODE_ADD takes the edit path in each two-way branch. The reload of saved values in
        /// btnAddSub and the positive-ID check in CheckInputForRegist run only when the mode is
        /// exactly OPE_MODE_EDIT.
        /// </summary>
        private const int OPE_MODE_EDIT = 1;                    // モード：変更

        /// <summary>
        /// This is the Modbus TCP port. It is the starting port of a new unit and the fallback of
        /// GetCurDefaultPort when no model is chosen. It is also passed to all four model entries
        /// built in initComboIOModel.
        /// </summary>
        private const int MODBUS_PORT = 502;                    // 既定ポート番号
        /// <summary>
        /// This is the upper bound on the non-deleted relation rows of one unit. AddAction refuses
        /// a new row once _actionDataCount, as last counted by IoActionMapping, reaches 2048.
        /// </summary>
        private const int MAX_RELATIONS_ONEUNIT = 2048;         // 最大関連設定数（１ＩＯユニット当たり）

        /// <summary>
        /// These are the values of the Operation column in _tmpIoactTable. NONE marks rows loaded
        /// from the database, ADDED rows created in this dialog, UPDATED loaded rows changed here,
        /// and DELETED loaded rows removed here. ioactionWriteToDB turns the last three into
        /// insert, update and delete calls and skips NONE.
        /// </summary>
        private const int TMP_OPE_NONE = 0;                     // オペ：初期値（ＤＢ読込、または更新完了時）
        /// <summary>
        /// An ADDED row keeps this mark through UpdateAction. DeleteAction removes it outright
        /// because it has no database row yet.
        /// </summary>
        private const int TMP_OPE_ADDED = 1;                    // オペ：新規追加
        private const int TMP_OPE_UPDATED = 2;                  // オペ：更新
        /// <summary>
        /// Deleted rows stay in the working table so the delete can be written at save time.
        /// IoActionMapping, both duplicate checks and the bit range check in CheckInputForRegist
        /// all skip them.
        /// </summary>
        private const int TMP_OPE_DELETED = 3;                  // オペ：削除

        /// <summary>
        /// ReCreateDbTables uses these as reader column ordinals for the rows returned by
        /// iounitInfoGet. The ID is read at ordinal 5 and the text columns at 0 to 3, so a change
        /// in that query's column order must be mirrored here.
        /// </summary>
        private const int _DB_IOUNIT_ID = 5;                    // テーブルカラムインデックス(テーブル設計変動時注意)
        private const int _DB_IOUNIT_REMARKS = 0;               // テーブルカラムインデックス(テーブル設計変動時注意)
        private const int _DB_IOUNIT_HOST = 1;                  // テーブルカラムインデックス(テーブル設計変動時注意)
        private const int _DB_IOUNIT_PORT = 2;                  // テーブルカラムインデックス(テーブル設計変動時注意)
        private const int _DB_IOUNIT_MODEL = 3;                 // テーブルカラムインデックス(テーブル設計変動時注意)
        private const int _DB_IOUNIT_POLLTM = 4;                // テーブルカラムインデックス(テーブル設計変動時注意)

        /// <summary>
        /// ReCreateDbTables uses these as reader ordinals for the rows returned by iounitActionGet.
        /// They are read in this order: action ID, camera info ID, unit ID, bit position as Int16
        /// and dwell time as Int32.
        /// </summary>
        private const int _DB_IOACT_IOACTID = 0;                // テーブルカラムインデックス
        private const int _DB_IOACT_CAMINFOID = 1;              // テーブルカラムインデックス
        private const int _DB_IOACT_IOUNITID = 2;               // テーブルカラムインデックス
        private const int _DB_IOACT_BITPOS = 3;                 // テーブルカラムインデックス
        private const int _DB_IOACT_DWELLTIME = 4;              // テーブルカラムインデックス

        //
        // テーブルコピー元データ  
        //
        private DataTable _iounitTable = new DataTable();       // ＤＢ：ＩＯユニット情報テーブルデータ（一時変更用保留库）
        /// <summary>
        /// _iounitTable and _ioactTable are private copies of the caller's tables. ReCreateDbTables
        /// clears and refills them after each successful save. They feed the edit-mode loading, the
        /// unit duplicate check and the highest relation ID.
        /// </summary>
        private DataTable _ioactTable = new DataTable();        // ＤＢ：ＩＯユニット関連設定情報テーブルデータ（一時変更用保留库）
        /// <summary>
        /// This table is only read. It supplies the camera combo and the lookup of camera IP and
        /// GUID by CamInfoId, and ReCreateDbTables does not refresh it.
        /// </summary>
        private DataTable _cameraTable = new DataTable();       // ＤＢ：カメラ情報テーブルデータ（画面参照用保留库）
        /// <summary>
        /// This table is only read. initDicFMunitInfo turns its node rows into the text appended to
        /// each camera entry.
        /// </summary>
        private DataTable _nodeTable = new DataTable();         // ＤＢ：架内接続情報テーブルデータ（画面参照用保留库）
        //
        // スレーブ関連テーブル：一時名称
        //
        private DataTable _tmpIoactTable = new DataTable();     // ＩＯユニット関連設定情報テーブルデータ（一時操作用情報集约）



        // 一時情報（操作用）
        private bool fChangeByCode = false;                     // コードによる設定変更フラグ（true：コード中）
        /// <summary>
        /// This host is passed to every ConnectPostgre call in the dialog, always with the database
        /// name "BRK".
        /// </summary>
        private string _brokerIpa = string.Empty;                           // ＢＲＫＳＶＲＩＰＡ

        /// <summary>
        /// This is the ID of the unit being edited. In add mode it is -1 until btnAddSub reads the
        /// ID the database assigned, and btnAdd_Click sets it back to -1 before the next new unit.
        /// CheckIOUnitDuplicate uses its sign to choose between its add and edit searches.
        /// </summary>
        private long _iounitId = -1;                            //
        /// <summary>
        /// It is assigned in the constructor before DispForLangage runs, because the button
        /// captions depend on it.
        /// </summary>
        private int _opeMode = OPE_MODE_ADD;                    // 動作モード（0：追加、1：変更）

        /// <summary>
        /// In edit mode GetIoUnitInfo fills these three fields with the saved values.
        /// CheckInputForRegist then overwrites them with the form's values, and btnAddSub compares
        /// the two sets to decide whether the unit row needs an update.
        /// </summary>
        private string _iounitModel = string.Empty;             // ＩＯユニットモデル名
        private string _iounitIpa = string.Empty;               // ＩＯユニットＩＰアドレス
        private int _iounitPort = MODBUS_PORT;                  // ＩＯユニットＰＯＲＴ番号

        /// <summary>
        /// ResetMaxActId sets this to the highest IoActID over all relation rows of all units in
        /// _ioactTable. AddAction pre-increments it so each new working row gets an ID above every
        /// loaded one. Lookups and selection by IoActID therefore find one row, and this temporary
        /// ID is never sent with the insert.
        /// </summary>
        private long _curMaxActId = 0;                          // 現在の最大関連設定ＩＤ

        /// <summary>
        /// This is the count of non-deleted working rows. Every IoActionMapping call recomputes it,
        /// and AddAction compares it with MAX_RELATIONS_ONEUNIT.
        /// </summary>
        private int _actionDataCount = 0;                       // 関連設定数（有効データ数）

        // カメラ表示情報
        private Dictionary<long, string> _dicFmUnitInfo = new Dictionary<long, string>();  // カメラ付属伝送装置情報ディクショナリ

        // ＩＯアクション情報
        private ObservableCollection<MappingItemIOAction> _ioaction_mapping = new ObservableCollection<MappingItemIOAction>();

        // コンボボックスアイテム
        private ObservableCollection<IOModelComboItem> _cboItemsIOModel = new ObservableCollection<IOModelComboItem>();        // ＩＯユニットモデル
        /// <summary>
        /// Each combo item carries an ID that is the stored value: CamInfoId for cameras, the
        /// 1-based bit number for bit positions, and milliseconds for dwell times.
        /// DispSelectedAction sets the combos by those same numbers.
        /// </summary>
        private ObservableCollection<IOComboItem> _cboItemsCamera = new ObservableCollection<IOComboItem>();                   // カメラリスト
        private ObservableCollection<IOComboItem> _cboItemsBitPos = new ObservableCollection<IOComboItem>();                    // ビット位置リスト
        private ObservableCollection<IOComboItem> _cboItemsDwellSec = new ObservableCollection<IOComboItem>();                  // 経過時間リスト

        /// <summary>
        /// The field is static, so its value can be read after the window closes. btnAddSub sets it
        /// to 0 once the unit row is saved or needs no change, even if writing the relations fails
        /// afterward. Within this class it is only ever assigned 0.
        /// </summary>
        public static int _status = -1;                         // 保存状態（0：保存成功）

        // ------------------------------------------------------------
        // -- コンストラクタ
        // ------------------------------------------------------------
        public IOUnitAdd(
            DataTable iounitTable,
            DataTable ioactTable,
            DataTable cameraTable,
            DataTable nodeTable, 
            string brkIpa,
            long iounitId,
            int mode)
        {
            // InitializeComponent comes first because every later step uses named controls.
            // initDicFMunitInfo must run before initComboCamera, which reads that dictionary.
            // initComboIOModel must run before DispIOUnitInfo, which selects the saved model among
            // its items.
            InitializeComponent();

            // Copy takes both schema and rows, so the Rows.Clear and refill in ReCreateDbTables
            // work on this dialog's tables and not on the caller's.
            _iounitTable = iounitTable.Copy();                  // ＤＢ：ＩＯユニット情報テーブルデータ（一時変更用保留库）
            _ioactTable = ioactTable.Copy();                    // ＤＢ：ＩＯユニット関連設定情報テーブルデータ（一時変更用保留库）
            _cameraTable = cameraTable.Copy();                  // ＤＢ：カメラ情報テーブルデータ（画面参照用保留库）
            _nodeTable = nodeTable.Copy();                      // ＤＢ：架内接続情報テーブルデータ（画面参照用保留库）
            // Clone takes only the schema. The working table therefore starts empty with the
            // caller's columns, including the Operation, CamIpa and CamGuid columns the rest of
            // the class reads and writes.
            _tmpIoactTable = ioactTable.Clone();                // ＩＯユニット関連設定情報テーブルデータ（一時操作用情報集约）

            _brokerIpa = brkIpa;                                // ＢＲＫＳＶＲＩＰＡ
            _iounitId = iounitId;                               // ＩＯユニットＩＤ
            _iounitPort = MODBUS_PORT;                          // ＩＯユニットＰＯＲＴ番号
            _opeMode = mode;                                    // 動作モード（0：追加、1：変更）

            DispForLangage();                                   // 画面の表示言語設定

            _ioaction_mapping.Clear();                          // ＩＯアクション情報

            // The dictionary maps node AliveID to display text. initComboCamera appends that text
            // to each camera whose AliveId matches.
            initDicFMunitInfo();                                // カメラ付属伝送装置情報ディクショナリ

            initComboIOModel();                                 // コンボボックスアイテム ＩＯユニットモデル
            initComboCamera();                                  // コンボボックスアイテム カメラリスト
            initComboDwellSec();

            // IOユニット情報表示
            if ( OPE_MODE_ADD == _opeMode ) {
                // 追加モード：テーブル内容クリア（ユニット情報、アクション情報）



                ClearDisplay();
            }
            else {
                // 変更モード：指定ＩＤのＩＯユニット情報取得

                GetIoUnitInfo();                                // 一時情報（操作用）取得（ユニット情報）

                // This runs after GetIoUnitInfo so the saved model, host and port are shown.
                // CopyToTempData then copies only this unit's relation rows into the working
                // table, each marked NONE.
                DispIOUnitInfo();                               // IOユニット情報表示

                // 指定ＩＤのＩＯユニット関連設定情報取得
                CopyToTempData();                               // 一時情報（操作用）取得（アクション情報）

            }


            // ＩＯアクション一覧編集（ＩＯ関連設定情報テーブルデータ→画面表示用リスト アイテム編集）


            IoActionMapping();                                  // 関連設定ＩＤ一覧


            // 現在の最大関連設定位置姿勢ＩＤ取得

            ResetMaxActId();



        }

        // ------------------------------------------------------------
        // -- ＩＯ関連設定情報テーブル（一時保留库）データ→ＩＯアクション画面表示リスト
        // ------------------------------------------------------------
        private void IoActionMapping()
        {
            // 対象配列一時格纳
            _ioaction_mapping.Clear();

            // 関連設定数（有効データ数）
            _actionDataCount = 0;

            // ビット位置、カメラＩＰアドレスでソート
            var tmpResults = from DataRow dRow in _tmpIoactTable.AsEnumerable()
                             where dRow.Field<int>("Operation") != TMP_OPE_DELETED
                             orderby dRow.Field<short>("BitPos"), dRow.Field<string>("CamIpa")

                             select dRow;

            // 表示順取得
            int dispSeqNo = 0;


            // ＩＯアクション情報 アイテム編集
            foreach (DataRow dRow in tmpResults)
            {
                // 関連設定数（有効データ数）
                _actionDataCount++;

                // Each non-deleted working row becomes one list item, sorted by bit position and
                // then by camera IP. Items are numbered from 1 in that order. Rebuilding the list
                // replaces every item, so the list view loses its selection; that is why
                // UpdateAction reselects its row afterward.
                long ioActId;
                long camInfoId;
                long ioUnitId;
                int bitPos;
                int dwellSec;
                string camIpaddr;
                string camGuid;

                ioActId = dRow.Field<long?>("IoActID") ?? 0;                    // ＩＯ・動作ＩＤ
                camInfoId = dRow.Field<long?>("CamInfoId") ?? 0;                // カメラ情報ＩＤ
                ioUnitId = dRow.Field<long?>("IoUnitID") ?? 0;                  // ＩＯユニットＩＤ

                bitPos = dRow.Field<short?>("BitPos") ?? 0;                     // ビット位置

                // Dwell time is stored in milliseconds, and integer division gives whole seconds
                // for display. For example, 15000 becomes 15 and 1500 becomes 1.
                // DispSelectedAction multiplies back by 1000 to find the dwell entry, and that
                // combo offers 1 to 10 seconds and then 15 to 60 seconds in steps of 5.
                dwellSec = dRow.Field<int?>("DwellTM") ?? 0;                    // 滞在時間(単位:ミリ秒→秒)
                dwellSec = (int)(dwellSec / 1000);

                camIpaddr = dRow.Field<string>("CamIpa");                       // カメラＩＰアドレス（表示用）
                camGuid = dRow.Field<string>("CamGuid");                        // カメラＧＵＩＤ（表示用）

                // dispSeqNo is pre-incremented, so the first item shown gets number 1.
                MappingItemIOAction addItem = new MappingItemIOAction(
                    ++dispSeqNo, ioActId, camInfoId, ioUnitId, camIpaddr, bitPos, dwellSec, camGuid);
                _ioaction_mapping.Add(addItem);
            }

            // グリッド表示情報更新

            LViewIOActList.ItemsSource = _ioaction_mapping;

        }

        //
        // ------------------------------------------------------------
        // -- 追加ボタン
        // ------------------------------------------------------------
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {

            // 追加処理
            if (!btnAddSub())
            {
                // 基本入力エラーの場合は処理終了
                return;
            }

            // 追加操作後の表示初期化処理
            ReCreateDbTables();

            // This point is reached only after a successful save. ReCreateDbTables has just
            // reloaded both tables from the database, so the working rows, whose marks are now
            // written, are dropped. In edit mode they are rebuilt from the reloaded data.
            _tmpIoactTable.Rows.Clear();                        // ＩＯユニット関連設定情報テーブルデータ（一時操作用情報集约）


            // Add mode resets the form so another new unit can be entered. Edit mode stays on the
            // same unit and reloads its relations, which now carry their database IDs and NONE
            // marks.
            if (OPE_MODE_ADD == _opeMode)
            {
                // IOユニット情報初期化
                _iounitId = -1;                                 // ＩＯユニットＩＤ

                _iounitIpa = string.Empty;                      // ＩＯユニットＩＰアドレス
                _iounitPort = MODBUS_PORT;                      // ＩＯユニットＲＯＲＴ番号
                _iounitModel = string.Empty;                    // ＩＯユニットモデル名

                // ＩＯユニット情報表示テーブル、及び関連情報テーブル作成
                ClearDisplay();
            }
            else
            {
                CopyToTempData();                               // 一時情報（操作用）取得（アクション情報）

                // 操作用アクション情報表示
                ClearActionSelection();                         // アクション一覧選択クリア
            }

            // The highest ID is re-read from the reloaded table afterward, so later temporary IDs
            // stay above the saved ones.
            IoActionMapping();                                  // 関連設定ＩＤ一覧

            // 現在の最大関連設定位置姿勢ＩＤ取得
            ResetMaxActId();

        }

        // ------------------------------------------------------------
        // -- 閉じるボタン
        // ------------------------------------------------------------
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // 画面終了
            Close();
        }

        // ------------------------------------------------------------
        // -- 追加後閉じるボタン
        // ------------------------------------------------------------
        private void btnAddClose_Click(object sender, RoutedEventArgs e)
        {
            // 追加処理
            if (btnAddSub()) {
                // 画面終了
                Close();
            }
        }

        // ------------------------------------------------------------
        // -- IOユニットモデル変更時処理
        // ------------------------------------------------------------
        private void CbxIOUnitModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // コードによる設定時は終了
            if (fChangeByCode) return;

            // ビット位置リスト再構成
            initComboBitPos();

            // 規定ポート番号設定
            txtPort.Text = GetCurDefaultPort().ToString();
        }

        // ------------------------------------------------------------
        // -- アクション追加ボタン
        // ------------------------------------------------------------
        private void btnActAdd_Click(object sender, RoutedEventArgs e)
        {
            // アクション追加処理
            AddAction();
        }

        // ------------------------------------------------------------
        // -- アクション変更ボタン
        // ------------------------------------------------------------
        private void btnActUpdate_Click(object sender, RoutedEventArgs e)
        {
            // アクション変更処理
            UpdateAction();
        }

        // ------------------------------------------------------------
        // -- アクション削除ボタン
        // ------------------------------------------------------------
        private void btnActDelete_Click(object sender, RoutedEventArgs e)
        {
            // アクション削除処理
            DeleteAction();
        }

        // ------------------------------------------------------------
        // -- カメラＩＰアドレス変更時処理
        // ------------------------------------------------------------
        private void CbxCamIPA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        // ------------------------------------------------------------
        // -- ビット位置変更時処理
        // ------------------------------------------------------------
        private void CbxBitPos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        // ------------------------------------------------------------
        // -- 滞在時間（秒）変更時処理
        // ------------------------------------------------------------
        private void CbxDwellSec_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }


        // ------------------------------------------------------------
        // -- アクション一覧表示内容選択時処理
        // ------------------------------------------------------------
        private void LViewIOActList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // アイテム情報選択された内容をリスト表示側へ反映展開

            // アクション選択処理
            DispSelectedAction();
        }

        // ------------------------------------------------------------
        // -- アクション一覧表示リストクリック時処理
        // ------------------------------------------------------------
        private void ListViewItem_PreviewMouseLRButtonDown(object sender, MouseButtonEventArgs e)
        {

            // The preview event fires before the click changes the selection, so IsSelected is
            // true only when the clicked row was already selected. SelectionChanged does not fire
            // in that case, so this call refills the three inputs from the row again, for example
            // after the user changed them without pressing update.
            ListViewItem item = sender as ListViewItem;
            if (item != null)
            {
                if (item.IsSelected)
                {
                    // アクション選択処理
                    DispSelectedAction();
                }
            }
        }

        // ------------------------------------------------------------
        // -- ＩＰアドレス入力時処理
        // ------------------------------------------------------------
        private void txtHost_TextChanged(object sender, TextChangedEventArgs e)
        {
            // ＩＰＶ４入力チェック
            ipV4AddressInputCheck(sender, e);
        }

        // ------------------------------------------------------------
        // -- ＩＰＶ４アドレスの入力内容チェック
        // ------------------------------------------------------------
        private void ipV4AddressInputCheck(object sender, TextChangedEventArgs e)
        {
            // 入力制御
            System.Windows.Controls.TextBox txt = (System.Windows.Controls.TextBox)sender;
            // An empty box is let through while typing. The full address check runs later in
            // CheckInputForRegist.
            if (!string.IsNullOrEmpty(txt.Text))
            {
                // ＩＰＶ４書式入力中チェック
                if (!Utilities.Utility.Instance.ipV4AddressInputCheck(txt.Text, false))
                {
                    // ユーザー入力規制処理（入力された文字列１文字分削除後リセット）
                    try
                    {
                        // This removes the last character of the text, which may not be the one at
                        // the caret, and moves the caret one place left. Setting Text raises
                        // TextChanged again, so the check repeats on the shorter text until it
                        // passes or the box is empty. Any exception in this block is shown in a
                        // dialog with the error caption.
                        int pos = txt.CaretIndex;
                        pos--;
                        txt.Text = txt.Text.Substring(0, txt.Text.Length - 1);
                        txt.CaretIndex = pos;
                    }
                    catch (Exception ex)
                    {
                        string info = LangManager.Instance.GetMessage(LangMID.E10011003);   // "エラー";
                        MessageBox.Show(ex.Message, info, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                }
            }
        }
        //
        // ------------------------------------------------------------
        // -- ポート番の入力内容チェック
        // ------------------------------------------------------------
        private void txtPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            // ＰＯＲＴ番号入力チェック
            portNoCheck(sender, e);
        }
        // ------------------------------------------------------------
        // -- ポート番の入力内容チェック
        // ------------------------------------------------------------
        private void portNoCheck(object sender, TextChangedEventArgs e)
        {
            // 入力制御
            System.Windows.Controls.TextBox txt = (System.Windows.Controls.TextBox)sender;
            // The port box uses the same trimming as the address box with the partial check
            // (second argument false). The full check with true runs in CheckInputForRegist. Each
            // trim raises TextChanged again, so trimming repeats until the text passes or the box
            // is empty.
            if (!string.IsNullOrEmpty(txt.Text))
            {
                // ＰＯＲＴ入力書式チェック
                bool rt = Utilities.Utility.Instance.portNoCheck(txt.Text, false);
                if (!rt)
                {
                    // ユーザー入力規制処理（入力された文字列１文字分削除後リセット）
                    string chVal = txt.Text.Substring(0, txt.Text.Length - 1);
                    int pos = txt.CaretIndex;
                    pos--;
                    txt.Text = chVal;
                    txt.CaretIndex = pos;
                }
            }
        }

        // ------------------------------------------------------------
        // -- 選択言語対応の画面表示
        // ------------------------------------------------------------
        private void DispForLangage()
        {
            // 各パーツ
            lblIOMgrInfo.Content = LangManager.Instance.GetMessage(LangMID.C20017_Title);                       // ＩＯユニット情報
            lblIOUnitModel.Content = LangManager.Instance.GetMessage(LangMID.C20017_Model);                     // モデル
            lblIpAddress.Content = LangManager.Instance.GetMessage(LangMID.C20017_IpAddress);                   // IPアドレス
            lblPort.Content = LangManager.Instance.GetMessage(LangMID.C10013_PortNo);                           // ポート番
            lblRelatedTitle.Content = LangManager.Instance.GetMessage(LangMID.C20017_Related);                  // 関連設定
            lblCameraIPA.Content = LangManager.Instance.GetMessage(LangMID.C20017_CameraIPA);                   // カメラＩＰアドレス
            lblBitPos.Content = LangManager.Instance.GetMessage(LangMID.C20017_BitPos);                         // ビット位置
            lblDwellSec.Content = LangManager.Instance.GetMessage(LangMID.C20017_DwellSec);                     // 滞在時間(秒)
            btnActAdd.Content = LangManager.Instance.GetMessage(LangMID.C20017_btnActAdd);                      // 　　　　　↓　　　　　　　追加
            btnActUpdate.Content = LangManager.Instance.GetMessage(LangMID.C20017_btnActUpdate);                // 　　　　　　　　　　　　　　更新
            btnActDelete.Content = LangManager.Instance.GetMessage(LangMID.C20017_btnActDelete);                // 　　　　　　　　　　　　　　削除
            lblRelActionTitle.Content = LangManager.Instance.GetMessage(LangMID.C20017_ActionList);             // 関連一覧
            ((GridView)LViewIOActList.View).Columns[0].Header = LangManager.Instance.GetMessage(LangMID.C10013_NO); // NO
            ((GridView)LViewIOActList.View).Columns[1].Header = LangManager.Instance.GetMessage(LangMID.C20017_CameraIPA);   // カメラ
            ((GridView)LViewIOActList.View).Columns[2].Header = LangManager.Instance.GetMessage(LangMID.C20017_BitPos);     // ビット位置
            ((GridView)LViewIOActList.View).Columns[3].Header = LangManager.Instance.GetMessage(LangMID.C20017_DwellSec);   // 滞在時間(秒)
            ((GridView)LViewIOActList.View).Columns[4].Header = LangManager.Instance.GetMessage(LangMID.C20017_Guid);       // カメラＧＵＩＤ

            // 動作モードによる
            if (OPE_MODE_ADD == _opeMode)
            {
                // The three bottom buttons get add captions or update captions depending on the
                // mode. The two save buttons run the same btnAddSub in either mode.
                btnAdd.Content = LangManager.Instance.GetMessage(LangMID.B10012_Add);       // 追加  
                btnClose.Content = LangManager.Instance.GetMessage(LangMID.B10012_Close);   // 閉じる
                btnAddClose.Content = LangManager.Instance.GetMessage(LangMID.B10012_AddCancel);    // 追加して閉じる
            }
            else
            {
                btnAdd.Content = LangManager.Instance.GetMessage(LangMID.B10012_Update);    // 変更
                btnClose.Content = LangManager.Instance.GetMessage(LangMID.B10012_Close);   // 閉じる
                btnAddClose.Content = LangManager.Instance.GetMessage(LangMID.B10012_UpdateClose);  // 変更して閉じる
            }
        }

        // ------------------------------------------------------------
        // -- ＩＯユニット情報値の表示（一時変更用テーブルデータベース値）
        // ------------------------------------------------------------
        private void DispIOUnitInfo()
        {
            // コードによる設定変更開始
            fChangeByCode = true;

            // fChangeByCode is raised so the model selection handler ignores this programmatic
            // selection; otherwise it would replace the saved port with the model's default. The
            // bit list is rebuilt here instead. If the saved model string matches no entry,
            // nothing is selected, GetCurMaxOut returns 0 and the bit list stays empty. Exceptions
            // are swallowed, and the flag is lowered after the try block in every case.
            try {

                // モデル
                foreach (IOModelComboItem cItem in _cboItemsIOModel)
                {
                    if (cItem.Model == _iounitModel)
                    {
                        CbxIOUnitModel.SelectedItem = cItem;
                        break;
                    }
                }

                initComboBitPos();                  // コンボボックスアイテム ビット位置リスト（モデル毎ビット数決定のため要コントロール）

                txtHost.Text = _iounitIpa;          // ＩＰアドレス
                txtPort.Text = _iounitPort.ToString();  // ＰＯＲＴ番

            }
            catch
            {

            }

            // コードによる設定変更終了
            fChangeByCode = false;
        }

        // ------------------------------------------------------------
        // -- 操作用ＩＯユニット情報を表示クリアする
        // ------------------------------------------------------------
        private void ClearDisplay()
        {
            // コードによる設定変更開始
            fChangeByCode = true;

            // Clearing also runs under fChangeByCode, so emptying the model selection does not
            // rebuild the bit list or write a default port. The bit list is emptied directly
            // because no model is chosen.
            try
            {
                // ＩＯユニット
                CbxIOUnitModel.SelectedIndex = -1;        // ＩＯユニットモデル名

                txtHost.Text = "";                        // ＩＯユニットＩＰアドレス
                txtPort.Text = "";                        // ＩＯユニットＰＯＲＴ番号

                // 関連設定
                CbxCamIPA.SelectedIndex = -1;             // カメラＩＰアドレス(カメラ情報ＩＤ)
                // With the list replaced by an empty one, no bit can be picked until a model is
                // chosen. The relation list view is also emptied, because a new unit has no
                // relations yet.
                _cboItemsBitPos.Clear();
                CbxBitPos.ItemsSource = _cboItemsBitPos;
                CbxDwellSec.SelectedIndex = -1;           // 滞在時間（秒）

                // アクション一覧表示クリア
                // ＩＯアクション情報クリア
                _ioaction_mapping.Clear();
                LViewIOActList.ItemsSource = _ioaction_mapping;
            }
            catch
            {

            }

            // コードによる設定変更終了
            fChangeByCode = false;
        }

        // ------------------------------------------------------------
        // -- モデルコンボボックスアイテム初期化
        // ------------------------------------------------------------
        private void initComboIOModel()
        {
            // 変数宣言
            int id = 0;

            // テーブルクリア
            _cboItemsIOModel.Clear();

            // コンボボックスアイテムテーブル

            IOModelComboItem modelItem1 = new IOModelComboItem(++id, "ADAM6256 (DO 16ch)", "ADAM6256", 0, 16, MODBUS_PORT);
            // There are four fixed entries with IDs 1 to 4. Each carries the model string stored
            // in the database, which DispIOUnitInfo matches against the saved value. Each also
            // carries the output bit count read by GetCurMaxOut and the default port read by
            // GetCurDefaultPort. All four are built with MODBUS_PORT.
            _cboItemsIOModel.Add(modelItem1);

            IOModelComboItem modelItem2 = new IOModelComboItem(++id, "ADAM6050 (DI 12ch / DO 6ch)", "ADAM6050", 12, 6, MODBUS_PORT);
            _cboItemsIOModel.Add(modelItem2);

            IOModelComboItem modelItem3 = new IOModelComboItem(++id, "ADAM6060 (DI 6ch / DO 6ch)", "ADAM6060", 6, 6, MODBUS_PORT);
            _cboItemsIOModel.Add(modelItem3);

            IOModelComboItem modelItem4 = new IOModelComboItem(++id, "ADAM6066 (DI 6ch / DO 6ch)", "ADAM6066", 6, 6, MODBUS_PORT);
            _cboItemsIOModel.Add(modelItem4);

            // データソースとしてモデル一覧アイテム列をリンク
            CbxIOUnitModel.ItemsSource = _cboItemsIOModel;
        }

        // ------------------------------------------------------------
        // -- カメラコンボボックスアイテム初期化
        // ------------------------------------------------------------
        private void initComboCamera()
        {
            // テーブルクリア
            _cboItemsCamera.Clear();

            // カメラ一覧表内容で順次リストボックスアイテム列作成

            // カメラ情報ＩＰアドレスでソート対象のテーブルを作成
            var tmpResults = from DataRow dRow in _cameraTable.AsEnumerable()
                             orderby dRow.Field<string>("CamIpa")
                             select dRow;

            // カメラ情報コンボボックスアイテム編集
            foreach (DataRow dRow in tmpResults)
            {
                // Cameras are listed sorted by IP. Each entry's value is the CamInfoId, and its
                // text is a leading space, the IP, " - " and the node text found for the camera's
                // AliveId. When there is no match the text ends in " - ". A camera with a null
                // CamInfoId gets value 0.
                string camIpa = dRow.Field<string>("CamIpa");                           // カメラＩＰアドレス
                string addInfo = string.Empty;                                          // 追加情報表示

                long camInfoId = dRow.Field<long?>("CamInfoId") ?? 0;                   // カメラ情報ＩＤ
                long aliveId = dRow.Field<long?>("AliveId") ?? 0;                       // カメラ付属伝送装置情報ＩＤ

                if (_dicFmUnitInfo.ContainsKey(aliveId))
                {
                    addInfo = _dicFmUnitInfo[aliveId];                                  // 架内接続情報
                }

                // 表示テキスト補正（先頭部に空白（一歩目）を挿入）
                addInfo = " " + camIpa + " - " + addInfo;   // 架内接続情報

                // コンボボックスアイテム情報を作成
                IOComboItem aItem = new IOComboItem(camInfoId, addInfo);

                // コンボボックスアイテム列に登録
                _cboItemsCamera.Add(aItem);
            }

            // データソースとしてカメラ一覧表アイテム列をリンク
            CbxCamIPA.ItemsSource = _cboItemsCamera;
        }


        // ------------------------------------------------------------
        // -- ビット位置コンボボックスアイテム初期化
        // ------------------------------------------------------------
        private void initComboBitPos()
        {
            // テーブルクリア
            _cboItemsBitPos.Clear();

            // モデルで定義されているビット数設定取得
            int bitById = GetCurMaxOut();

            // The list holds one entry per output bit of the selected model, numbered from 1; a
            // model with 6 outputs gives values and texts 1 to 6. With no model selected,
            // GetCurMaxOut returns 0 and the list is empty. Choosing another model rebuilds the
            // list through the selection handler, and CheckInputForRegist later rejects saved rows
            // outside the same range.
            for (int i = 0; i < bitById; i++)
            {
                // コンボボックスアイテム情報を作成
                IOComboItem aItem = new IOComboItem(i + 1, " " + (i + 1).ToString());  // ビット位置：１からの表示

                // コンボボックスアイテム列に登録
                _cboItemsBitPos.Add(aItem);
            }

            // アイテム列に登録
            CbxBitPos.ItemsSource = _cboItemsBitPos;
        }

        // ------------------------------------------------------------
        // -- 滞在時間（秒）コンボボックスアイテム初期化
        // ------------------------------------------------------------
        private void initComboDwellSec()
        {

            // 単位文字列取得
            string unitStr = LangManager.Instance.GetMessage(LangMID.C20017_Seconds);

            // アクション：滞在時間挿入

            // テーブルクリア
            _cboItemsDwellSec.Clear();

            // １秒〜１０秒
            for (int i = 0; i < 10; i++)
            {
                // 表示テキスト
                string infoStr = " " + (i + 1).ToString() + " " + unitStr;

                // コンボボックスアイテム情報を作成
                IOComboItem dwellItem = new IOComboItem(((i + 1) * 1000), infoStr);

                // コンボボックスアイテム列に登録
                _cboItemsDwellSec.Add(dwellItem);
            }

            // １５秒〜６０秒５秒刻み
            for (int i = 15; i <= 60; i = i + 5)
            {
                // 表示テキスト
                string infoStr = " " + i.ToString() + " " + unitStr;

                // コンボボックスアイテム情報を作成
                IOComboItem dwellItem = new IOComboItem(i * 1000, infoStr);

                // コンボボックスアイテム列に登録
                _cboItemsDwellSec.Add(dwellItem);
            }

            // アイテム列に登録
            CbxDwellSec.ItemsSource = _cboItemsDwellSec;
        }


        // ------------------------------------------------------------
        // -- 個別関連情報コンボボックスの選択クリア
        // ------------------------------------------------------------
        private void ClearActionSelection()
        {
            // コードによる設定変更開始
            fChangeByCode = true;

            // This clears the three relation inputs under fChangeByCode. It runs after an
            // edit-mode save, so the inputs do not keep the values of a row that has just been
            // reloaded.
            try {
                CbxCamIPA.SelectedIndex = -1;       // カメラＩＰアドレス(カメラ情報ＩＤ)
                CbxBitPos.SelectedIndex = -1;       // ビット位置
                CbxDwellSec.SelectedIndex = -1;     // 滞在時間（秒）
            }
            catch
            {

            }

            // コードによる設定変更終了
            fChangeByCode = false;
        }

        // ------------------------------------------------------------
        // -- アクション一覧表示内容選択時処理
        // ------------------------------------------------------------
        private void DispSelectedAction()
        {
            // Programmatic selections, such as the one made by IoActionListSelectByActId, are
            // skipped here, so the inputs keep what the user entered. The combos are set from the
            // selected item's CamInfoId, its 1-based bit and its dwell seconds times 1000. For
            // example, a row showing 15 seconds sets the value 15000. When nothing is selected the
            // cast yields null, the exception is swallowed and the inputs stay as they were.
            if (fChangeByCode) return;

            try
            {
                // 選択したアイテムをオブジェクト情報へ格納
                MappingItemIOAction tItem = (MappingItemIOAction)LViewIOActList.SelectedItem;

                // カメラＩＰアドレス（カメラ情報ＩＤ）
                CbxCamIPA.SelectedValue = tItem.ioactCamInfoId;

                // ビット位置
                CbxBitPos.SelectedValue = tItem.ioactBitPos;

                // 滞在時間（秒）
                CbxDwellSec.SelectedValue = tItem.ioactDwellSec * 1000;
            }
            catch
            {

            }

        }

        // ------------------------------------------------------------
        // -- 現在選択中ＩＯユニットモデルの最大出力ビット数を取得
        // ------------------------------------------------------------
        private int GetCurMaxOut()
        {
            // The method returns 0 when no model is selected, and also when the selected item
            // cannot be cast, because that exception is swallowed. A result of 0 gives an empty
            // bit list and makes every saved bit fail the range check.
            int maxOut = 0;

            try
            {
                if (CbxIOUnitModel.SelectedItem != null)
                {
                    IOModelComboItem cItem = (IOModelComboItem)CbxIOUnitModel.SelectedItem;

                    // 現在のビット数を取得
                    maxOut = cItem.MaxOut;
                }
            }
            catch
            {

            }

            return maxOut;
        }

        // ------------------------------------------------------------
        // -- 規定ポート番号を取得
        // ------------------------------------------------------------
        private int GetCurDefaultPort()
        {
            // It falls back to MODBUS_PORT when no model is selected. Only the model selection
            // handler calls it, and that handler writes the result into the port box. Picking
            // another model therefore replaces any port typed earlier.
            int defPort = MODBUS_PORT;

            try
            {
                if (CbxIOUnitModel.SelectedItem != null)
                {
                    IOModelComboItem cItem = (IOModelComboItem)CbxIOUnitModel.SelectedItem;

                    defPort = cItem.DefaultPort;
                }
            }
            catch
            {

            }

            return defPort;
        }


        // ------------------------------------------------------------
        // -- カメラＩＰアドレス、カメラガイを取得sub
        // ------------------------------------------------------------
        private bool GetCamIpAndGuid(long camid, ref string camipa, ref string camguid)
        {
            // Both outputs are cleared first, so a CamInfoId with no camera row leaves them empty
            // and the method returns false. The callers here store whatever texts result. The GUID
            // comes from the camera table's Guid column, while the relation tables name theirs
            // CamGuid.
            bool ret = false;

            try
            {

                camipa = string.Empty;
                camguid = string.Empty;

                // カメラ情報テーブルから対象情報を取得
                DataRow dRow = _cameraTable.AsEnumerable()
                              .Where(x => x.Field<long>("CamInfoId") == camid)
                              .FirstOrDefault();

                if (dRow != null)
                {
                    camipa = dRow.Field<string>("CamIpa");          // カメラＩＰアドレス
                    camguid = dRow.Field<string>("Guid");             // カメラＧＵＩＤ
                    ret = true;
                }

            }
            catch
            {

            }

            return ret;
        }

        // ------------------------------------------------------------
        // -- ＩＯ情報取得sub
        // ------------------------------------------------------------
        private void GetIoUnitInfo()
        {

            // ユニット情報取得

            try
            {

                // 対象情報を取得
                DataRow dRow = _iounitTable.AsEnumerable()
                              .Where(x => x.Field<long>("IoUnitID") == _iounitId)
                              .FirstOrDefault();

                // The unit row is found by _iounitId, and with no match the three fields keep
                // their previous values. The port is stored as text and parsed with GetInt, so an
                // unparsable value becomes 0.
                if (dRow != null)
                {
                    _iounitModel = dRow.Field<string>("Model");                         // ＩＯユニットモデル
                    _iounitIpa = dRow.Field<string>("Host");                            // ＩＯユニットＩＰアドレス
                    _iounitPort = GetInt(dRow.Field<string>("Port"));                   // ＩＯユニットＰＯＲＴ番
                }
            }
            catch
            {

            }

        }

        // ------------------------------------------------------------
        // -- 関連一覧情報取得sub
        // ------------------------------------------------------------
        private void CopyToTempData()
        {
            //データベースから取得した内容を操作用テンポラリデータへ格納

            // ＩＯ関連設定情報テーブル検索
            var getResults = _ioactTable.AsEnumerable()
                            .Where(dRow => dRow.Field<long>("IoUnitID") == _iounitId)       // IOユニットＩＤ
                            .Select(dRow => dRow);

            // 一時情報格納
            foreach (var dRow in getResults)
            {
                // This appends the unit's relation rows to the working table without clearing it,
                // so callers start from an empty table: the constructor's Clone, or the Rows.Clear
                // in btnAdd_Click. Rows whose action, camera or unit ID is null or not positive
                // are skipped.
                long ioActId;
                long camInfoId;
                long ioUnitId;
                int bitPos;
                int dwellSec;
                string camIpaddr = string.Empty;
                string camGuid = string.Empty;

                ioActId = dRow.Field<long?>("IoActID") ?? 0;                    // ＩＯ・動作ＩＤ
                camInfoId = dRow.Field<long?>("CamInfoId") ?? 0;                // カメラ情報ＩＤ
                ioUnitId = dRow.Field<long?>("IoUnitID") ?? 0;                  // ＩＯユニットＩＤ
                bitPos = dRow.Field<short?>("BitPos") ?? 0;                     // ビット位置
                dwellSec = dRow.Field<int?>("DwellTM") ?? 0;                    // 滞在時間(単位:ミリ秒)

                camIpaddr = dRow.Field<string>("CamIpa");                       // カメラＩＰアドレス（表示用）
                camGuid = dRow.Field<string>("CamGuid");                        // カメラＧＵＩＤ（表示用）


                // Each loaded row is marked NONE, so saving writes nothing for it unless it is
                // later updated or deleted here.
                if (ioActId > 0 && camInfoId > 0 && ioUnitId > 0)
                {
                    // ＤＢデータ一時情報をテンプレートへ格納する
                    DataRow newRow = _tmpIoactTable.NewRow();

                    newRow["IoActID"] = ioActId;                // ＩＯ・動作ＩＤ
                    newRow["CamInfoId"] = camInfoId;            // カメラ情報ＩＤ
                    newRow["IoUnitID"] = ioUnitId;              // ＩＯユニットＩＤ
                    newRow["BitPos"] = bitPos;                  // ビット位置
                    newRow["DwellTM"] = dwellSec;               // 滞在時間(単位:ミリ秒)

                    newRow["Operation"] = TMP_OPE_NONE;         // 操作（初期値）

                    newRow["CamIpa"] = camIpaddr;               // カメラＩＰアドレス（表示用）
                    newRow["CamGuid"] = camGuid;                // カメラＧＵＩＤ（表示用）

                    _tmpIoactTable.Rows.Add(newRow);

                }
            }




        }

        // ------------------------------------------------------------
        // -- 現在の最大関連設定位置姿勢ＩＤ取得
        // ------------------------------------------------------------
        private void ResetMaxActId()
        {
            // The scan covers the relation rows of every unit, not only this one, and keeps the
            // largest IoActID. An empty table gives 0, so the first added row gets temporary ID 1.
            // Any exception leaves the value at 0.
            try
            {
                _curMaxActId = 0;

                // ＩＯ動作ＩＤでソート対象のテーブルを作成
                var tmpResults = from DataRow dRow in _ioactTable.AsEnumerable()
                                 orderby dRow.Field<long>("IoActID") descending
                                 select dRow;

                DataRow firstRow = tmpResults.FirstOrDefault();
                if (firstRow != null)
                {
                    _curMaxActId = firstRow.Field<long?>("IoActID") ?? 0;
                }
            }
            catch
            {

            }
        }

        // ------------------------------------------------------------
        // -- カメラ付属伝送装置情報ディクショナリ設定
        // ------------------------------------------------------------
        private void initDicFMunitInfo()
        {

            // 架内接続情報

            // 表示テキスト
            string infoCam = LangManager.Instance.GetMessage(LangMID.B20010107_Cam);    // カメラ

            // クリア
            _dicFmUnitInfo.Clear();

            // 架内接続情報
            // 伝送装置でソート対象のテーブルを作成
            var tmpResults = from DataRow dRow in _nodeTable.AsEnumerable()
                             where dRow.Field<short>("NodeType") == NodeType.FmUnit     // 架内接続ＰＮＯＤＥ種別（伝送装置）
                             orderby dRow.Field<short>("NodeTypeNo")
                             select dRow;

            // 架内接続情報ディクショナリ編集
            int wrkCnt = 0;
            // Only nodes of type FmUnit are taken, in NodeTypeNo order. The counter also grows for
            // nodes later skipped for a zero AliveID, so the second such node is labelled with 2
            // even if the first was skipped. Each text is the camera label, that 1-based number
            // and the IP in brackets. When two nodes share an AliveID, only the first is kept.
            foreach (DataRow dRow in tmpResults)
            {
                wrkCnt++;

                string ipaddr = dRow.Field<string>("IPA"); // ＩＰアドレス
                string vmTxt = infoCam + wrkCnt.ToString() + " [" + ipaddr + "]";   // コンボボックスアイテム情報を作成

                long aliveId = dRow.Field<long?>("AliveID") ?? 0;
                if (aliveId != 0)
                {
                    if (!_dicFmUnitInfo.ContainsKey(aliveId))
                    {
                        _dicFmUnitInfo.Add(aliveId, vmTxt);
                    }
                }
            }
        }

        // ------------------------------------------------------------
        // -- アクション追加処理
        // ------------------------------------------------------------
        private void AddAction()
        {

            // 関連設定数（有効データ数）
            if (!(_actionDataCount < MAX_RELATIONS_ONEUNIT))
            {
                // エラー表示
                MessageBox.Show(LangManager.Instance.GetMessage(LangMID.E10022020), LangManager.Instance.GetMessage(LangMID.E10011003),
                                            MessageBoxButton.OK, MessageBoxImage.Exclamation);
                // The cap is checked before any input, using the count from the last
                // IoActionMapping. With 2048 rows shown, no further row can be added even if the
                // inputs are valid.
                return;
            }

            // データ入力チェック
            if (!CheckActionInput()) return;

            // The item IDs give the CamInfoId, the 1-based bit number (narrowed to Int16 for the
            // BitPos column) and the dwell time in milliseconds. If a non-deleted row already has
            // the same camera and bit, the add is refused before anything changes.
            try
            {
                long camId = ((IOComboItem)CbxCamIPA.SelectedItem).ID;          // カメラ情報ＩＤ
                Int16 bitPos = (Int16)((IOComboItem)CbxBitPos.SelectedItem).ID;  // ビット位置
                int dwellSec = (int)((IOComboItem)CbxDwellSec.SelectedItem).ID;  // 滞在時間（ミリ秒）

                // 重複登録チェック
                if (!CheckActionDuplicate(camId, bitPos)) return;

                string camIpaddr = string.Empty;                                // カメラＩＰアドレス（表示用）
                string camGuid = string.Empty;                                  // カメラＧＵＩＤ（表示用）

                // カメラ情報ＩＤからカメラＩＰアドレス、カメラＧＵＩＤ取得
                GetCamIpAndGuid(camId, ref camIpaddr, ref camGuid);

                // 画面情報を一時情報（操作用）テンポラリテーブルへ取込む
                DataRow newRow = _tmpIoactTable.NewRow();

                newRow["Operation"] = TMP_OPE_ADDED;            // 操作種別：追加
                newRow["CamInfoId"] = camId;                    // カメラ情報ＩＤ
                newRow["BitPos"] = bitPos;                      // ビット位置
                newRow["DwellTM"] = dwellSec;                   // 滞在時間（ミリ秒）
                // IoUnitID stays 0 because in add mode the unit has no ID yet. ioactionWriteToDB
                // substitutes _iounitId when it inserts ADDED rows, in both modes.
                newRow["IoUnitID"] = 0;                         // ＩＯユニットＩＤ

                // The temporary ID lies above every loaded one; with 40 as the largest loaded ID,
                // two adds get 41 and 42. It is used only to find the row in the list, and the
                // insert does not send it.
                newRow["IoActID"] = ++_curMaxActId;             // ＩＯ・動作ＩＤ（一時採番）
                newRow["CamIpa"] = camIpaddr;                   // カメラＩＰアドレス（表示用）
                newRow["CamGuid"] = camGuid;                    // カメラＧＵＩＤ（表示用）

                // Any exception in this block is swallowed. The list is still rebuilt below, so a
                // failed add leaves the list as it was.
                _tmpIoactTable.Rows.Add(newRow);
            }
            catch
            {

            }


            // 一時テーブルからアクション一覧表示用リストを再作成
            IoActionMapping();
        }

        // ------------------------------------------------------------
        // -- アクション追加時の重複チェック
        // ------------------------------------------------------------
        private bool CheckActionDuplicate(long camid, short bitpos)
        {
            // The method returns true when no non-deleted row has this camera and bit. On a clash
            // it shows a message and returns false; on any exception it returns false without a
            // message. Dwell time plays no part, so the same camera on the same bit with another
            // dwell time still counts as a duplicate.
            try
            {
                // ＩＯ関連設定情報テーブル検索
                var results = _tmpIoactTable.AsEnumerable()
                                .Where(dRow => dRow.Field<int>("Operation") != TMP_OPE_DELETED &&
                                               dRow.Field<long>("CamInfoId") == camid &&        // カメラ情報ＩＤ
                                               dRow.Field<short>("BitPos") == bitpos)           // ビット位置
                                .Select(dRow => dRow);

                if (results.FirstOrDefault() != null)
                {
                    // 指定の関連設定情報が存在している

                    // エラー表示
                    MessageBox.Show(LangManager.Instance.GetMessage(LangMID.E10022018), LangManager.Instance.GetMessage(LangMID.E10011003),
                            MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;

        }

        // ------------------------------------------------------------
        // -- アクション入力値のチェック
        // ------------------------------------------------------------
        private bool CheckActionInput()
        {
            // The inputs are checked in order camera, bit, dwell. Only the message for the first
            // one not chosen is shown.
            if (CbxCamIPA.SelectedIndex < 0)    // カメラＩＰアドレス
            {
                // エラー表示
                MessageBox.Show(LangManager.Instance.GetMessage(LangMID.E10022015), LangManager.Instance.GetMessage(LangMID.E10011003),
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            if (CbxBitPos.SelectedIndex < 0)    // ビット位置
            {
                // エラー表示
                MessageBox.Show(LangManager.Instance.GetMessage(LangMID.E10022016), LangManager.Instance.GetMessage(LangMID.E10011003),
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            if (CbxDwellSec.SelectedIndex < 0)  // 滞在時間（秒）
            {
                // エラー表示
                MessageBox.Show(LangManager.Instance.GetMessage(LangMID.E10022017), LangManager.Instance.GetMessage(LangMID.E10011003),
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            return true;
        }

        // ------------------------------------------------------------
        // -- アクション変更処理
        // ------------------------------------------------------------
        private void UpdateAction()
        {
            // データ入力チェック
            if (!CheckActionInput()) return;

            // アクション一覧選択チェック
            if (!CheckActionListSelected()) return;

            // The steps run in order: inputs checked, a list row required, then the duplicate
            // check that leaves out that row. Changing only the dwell time of a row is therefore
            // not reported as a clash with itself. After the change the list is rebuilt and the
            // edited row is selected again by its IoActID.
            try
            {
                long camId = ((IOComboItem)CbxCamIPA.SelectedItem).ID;               // カメラ情報ＩＤ
                Int16 bitPos = (Int16)((IOComboItem)CbxBitPos.SelectedItem).ID;      // ビット位置
                int dwellSec = (int)((IOComboItem)CbxDwellSec.SelectedItem).ID;      // 滞在時間（ミリ秒）

                MappingItemIOAction mItem = (MappingItemIOAction)LViewIOActList.SelectedItem;
                long selActId = mItem.ioactId;              // ＩＯ・動作ＩＤ

                // 重複登録チェック
                if (!CheckDuplicateInActList(camId, bitPos, selActId)) return;

                string camIpaddr = string.Empty;                                    // カメラＩＰアドレス（表示用）
                string camGuid = string.Empty;                                      // カメラＧＵＩＤ（表示用）

                // カメラ情報ＩＤからカメラＩＰアドレス、カメラＧＵＩＤ取得
                GetCamIpAndGuid(camId, ref camIpaddr, ref camGuid);

                // 画面情報を一時情報（操作用）テーブルへ取込む
                var results = _tmpIoactTable.AsEnumerable()
                                .Where(dRow => dRow.Field<int>("Operation") != TMP_OPE_DELETED &&
                                               dRow.Field<long>("IoActID") == selActId)
                                .Select(dRow => dRow);


                foreach (DataRow dRow in results)
                {
                    // 操作種別の設定（更新時）

                    int ope = dRow.Field<int?>("Operation") ?? 0;

                    // An ADDED row stays ADDED, so it is still inserted rather than updated. A
                    // NONE or UPDATED row becomes UPDATED. The display texts are refreshed as
                    // well, because the camera may have changed.
                    if (ope != TMP_OPE_ADDED)
                    {
                        dRow["Operation"] = TMP_OPE_UPDATED;
                    }

                    // 変更データ内容設定

                    dRow["CamInfoId"] = camId;                  // カメラ情報ＩＤ
                    dRow["BitPos"] = bitPos;                    // ビット位置
                    dRow["DwellTM"] = dwellSec;                 // 滞在時間（ミリ秒）

                    dRow["CamIpa"] = camIpaddr;                 // カメラＩＰアドレス（表示用）
                    dRow["CamGuid"] = camGuid;                  // カメラＧＵＩＤ（表示用）



                }

                // ＩＯアクション一覧情報一時格纳
                IoActionMapping();

                // 変更した行を選択
                IoActionListSelectByActId(selActId);

            }
            catch
            {

            }
        }

        // ------------------------------------------------------------
        // -- 指定ＩＤのアクションを一覧で選択
        // ------------------------------------------------------------
        private void IoActionListSelectByActId(long selActId)
        {
            // コードによる設定変更開始
            fChangeByCode = true;

            // This selects the list item with the given IoActID under fChangeByCode, so
            // DispSelectedAction ignores the change and the inputs keep their values. With no such
            // item the selection is left as it is.
            try
            {
                // ＩＯアクション一覧情報から指定アイテムを取得
                MappingItemIOAction tItem = _ioaction_mapping.AsEnumerable()
                                .Where(x => x.ioactId == selActId)              // ＩＯ・動作ＩＤ
                                .FirstOrDefault();

                if (tItem != null)
                {
                    // ＩＯアクション一覧の選択アイテムへ設定
                    LViewIOActList.SelectedItem = tItem;
                }

            }
            catch
            {

            }

            // コードによる設定変更終了
            fChangeByCode = false;
        }

        // ------------------------------------------------------------
        // -- アクション一覧選択チェック
        // ------------------------------------------------------------
        private bool CheckActionListSelected()
        {
            // Update and delete both act on the selected list row, so they stop here with a
            // message when no row is selected.
            if (LViewIOActList.SelectedIndex < 0)   // アクション一覧選択
            {
                // エラー表示
                MessageBox.Show(LangManager.Instance.GetMessage(LangMID.E10022019), LangManager.Instance.GetMessage(LangMID.E10011003),
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            return true;
        }

        // ------------------------------------------------------------
        // -- アクション一覧選択での更新時の重複チェック
        // ------------------------------------------------------------
        private bool CheckDuplicateInActList(long camid, short bitpos, long selActId)
        {

            // The search is the same as in CheckActionDuplicate but leaves out the row being
            // edited, found by its IoActID. True means there is no clash; an exception returns
            // false without a message.
            try
            {
                // ＩＯ関連設定情報テーブル検索
                var results = _tmpIoactTable.AsEnumerable()
                                .Where(dRow => dRow.Field<int>("Operation") != TMP_OPE_DELETED &&
                                               dRow.Field<long>("CamInfoId") == camid &&        // カメラ情報ＩＤ
                                               dRow.Field<short>("BitPos") == bitpos &&         // ビット位置
                                               dRow.Field<long>("IoActID") != selActId)         // ＩＯ・動作ＩＤ
                                .Select(dRow => dRow);

                if (results.FirstOrDefault() != null)
                {
                    // 指定の関連設定情報が存在している

                    // エラー表示
                    MessageBox.Show(LangManager.Instance.GetMessage(LangMID.E10022018), LangManager.Instance.GetMessage(LangMID.E10011003),
                            MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        // ------------------------------------------------------------
        // -- アクション削除処理
        // ------------------------------------------------------------
        private void DeleteAction()
        {

            // アクション一覧選択チェック
            if (!CheckActionListSelected()) return;

            // A loaded or updated row is only marked DELETED, so ioactionWriteToDB can delete it
            // later. A row added in this dialog has no database row, so it is removed from the
            // table instead. ToArray collects the matches first, because removing a row while the
            // query still enumerates the table's rows would break the enumeration.
            try
            {
                // 選択したアイテムをオブジェクト情報へ格納
                MappingItemIOAction mItem = (MappingItemIOAction)LViewIOActList.SelectedItem;
                long selActId = mItem.ioactId;                                          // ＩＯ・動作ＩＤ

                // 一時情報（操作用）テーブルから対象を削除処理
                var results = _tmpIoactTable.AsEnumerable()
                    .Where(dRow => dRow.Field<int>("Operation") != TMP_OPE_DELETED &&   // 操作種別
                                   dRow.Field<long>("IoActID") == selActId)             // ＩＯ・動作ＩＤ
                       .Select(dRow => dRow).ToArray();

                foreach (DataRow dRow in results)
                {
                    // 操作種別の設定（削除時）

                    int ope = dRow.Field<int?>("Operation") ?? 0;

                    if (ope == TMP_OPE_ADDED)
                    {
                        // 操作種別が新規追加の場合は行を削除する

                        // 行を削除
                        _tmpIoactTable.Rows.Remove(dRow);
                    }
                    else
                    {
                        // 操作種別が新規追加以外の場合は処理種別を更新
                        dRow["Operation"] = TMP_OPE_DELETED;
                    }

                }

                // 一時テーブルからアクション一覧表示用リストを再作成
                IoActionMapping();
            }
            catch
            {

            }

            // 一時テーブルからアクション一覧表示用リストを再作成
            IoActionMapping();
        }


        // ------------------------------------------------------------
        // -- 追加処理
        // ------------------------------------------------------------
        private bool btnAddSub()
        {
            // Both save buttons share this method, and true means the unit and every marked
            // relation row were written. The steps run in order: validate, write or update the
            // unit, read back the new ID in add mode, then write the relations. Nothing is written
            // when validation fails.
            bool ret = false;

            // 変更モードでは保存済みのユニット情報を再取得してから比較する
            if (OPE_MODE_EDIT == _opeMode) GetIoUnitInfo();

            // ＩＰ・ＰＯＲＴ番を一時退避用変数格纳
            string tmpHost = _iounitIpa;
            // In edit mode these hold the saved values just reloaded by GetIoUnitInfo.
            // CheckInputForRegist then overwrites the fields with the form's values, and the unit
            // row is updated only if host, port or model differ. Changing only a dwell time, for
            // example, leaves the unit row untouched.
            int tmpPort = _iounitPort;
            string tmpModel = _iounitModel;

            // 入力条件チェック処理
            if (!CheckInputForRegist()) return false;

            if (OPE_MODE_ADD == _opeMode)
            {
                // ＩＯユニット情報登録更新処理（追加処理）
                ret = iounitSetToDB();
            }
            else
            {

                // 変更モードでは、ＩＰ・ＰＯＲＴ・型式のいずれかが変わった場合のみユニット情報を更新
                if (tmpHost != _iounitIpa ||
                    tmpPort != _iounitPort ||
                    tmpModel != _iounitModel)
                {
                    ret = iounitUpdateToDB();
                }
                else
                {
                    ret = true;
                }
            }



            // ユニット情報登録処理が失敗した場合
            if (!ret) return false;

            // It is set once the unit row is saved or needs no change, before the relations are
            // written.
            _status = 0;


            // 追加モードの場合は、ＤＢ反映後に採番された IoUnitID 取得
            if (OPE_MODE_ADD == _opeMode)
            {
                // The new ID is looked up by host and port, which CheckIOUnitDuplicate kept unique
                // among the units in _iounitTable. A result of 0 or below stops the save before
                // any relation is written.
                _iounitId = GetUpdatedIOUnitIdFromDB();

                if (!(_iounitId > 0)) return false;
            }

            // ＩＯ関連設定情報
            if (!ioactionWriteToDB())
            {
                // 一時保留テーブルとの不整合を避けるため、追加モードでの失敗時は画面を閉じる

                if (OPE_MODE_ADD == _opeMode) {
                    // In add mode the unit row already exists in the database at this point, while
                    // the working rows still belong to the dialog's unsaved state.
                    Close();
                }

                return false;
            }

            return true;
        }



        // ------------------------------------------------------------
        // -- 入力条件チェック処理
        // ------------------------------------------------------------
        private bool CheckInputForRegist()
        {
            // The checks run in order and stop at the first failure: a model chosen, address and
            // port format, a positive ID in edit mode, no other unit with the same host and port,
            // and every non-deleted relation bit from 1 to the model's output count. The address
            // and port checks return false without a message from this method. Passing the third
            // check copies the form into _iounitIpa, _iounitPort and _iounitModel, which the later
            // steps use.
            try
            {

                // IOユニットモデル
                if (CbxIOUnitModel.SelectedIndex < 0)
                {
                    // エラー表示
                    MessageBox.Show(LangManager.Instance.GetMessage(LangMID.E10022021), LangManager.Instance.GetMessage(LangMID.E10011003),
                            MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return false;
                }

                // ＩＰアドレス・ＰＯＲＴ
                if (!Utilities.Utility.Instance.ipV4AddressCheck(txtHost.Text)) return false;
                // The port text is checked in full mode here (true), unlike the partial check
                // while typing.
                if (!Utilities.Utility.Instance.portNoCheck(txtPort.Text, true)) return false;

                // 変更モードの場合は該当ＩＤの置換のため、非ゼロのＩＤ指定が必要
                if (_opeMode == OPE_MODE_EDIT)
                {
                    if (!(_iounitId > 0))
                    {
                        // エラー表示
                        MessageBox.Show(LangManager.Instance.GetMessage(LangMID.E10022024), LangManager.Instance.GetMessage(LangMID.E10011003),
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return false;
                    }
                }

                // ＩＯユニットＩＰアドレス
                _iounitIpa = txtHost.Text;

                // ＩＯユニットＰＯＲＴ番
                _iounitPort = GetInt(txtPort.Text);

                // ＩＯユニットモデル
                _iounitModel = ((IOModelComboItem)CbxIOUnitModel.SelectedItem).Model;

                // ＩＰ・ＰＯＲＴでの重複チェック（＊入力された内容で検索）
                if (!CheckIOUnitDuplicate(_iounitId, _iounitIpa, _iounitPort.ToString()))
                {
                    // エラー表示
                    MessageBox.Show(LangManager.Instance.GetMessage(LangMID.E10022023), LangManager.Instance.GetMessage(LangMID.E10011003),
                            MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return false;
                }


                // ＩＯ関連設定情報の妥当性チェック（ビット位置が、ユニットの最大ビット数を超過していないか）
                // ＩＯ関連設定情報テーブルの有効レコードで処理
                var results = _tmpIoactTable.AsEnumerable()
                                .Where(dRow => dRow.Field<int>("Operation") != TMP_OPE_DELETED)        // 操作種別
                                .Select(dRow => dRow);

                foreach (DataRow dRow in results)
                {
                    // Each bit is checked against the model selected now, so switching to a model
                    // with fewer outputs rejects relations on higher bits; bit 12 fails for a
                    // model with 6 outputs. The failing row is selected in the list before the
                    // message so the user can see it.
                    int maxOut = this.GetCurMaxOut();                           // モデルの最大ビット数を取得
                    int bit_pos = dRow.Field<short?>("BitPos") ?? 0;            // ビット位置
                    long ioActId = dRow.Field<long?>("IoActID") ?? 0;           // ＩＯ・動作ＩＤ

                    if (bit_pos < 1 || bit_pos > maxOut)
                    {
                        // リストの関連アイテム（ＩＯ動作）を表示
                        IoActionListSelectByActId(ioActId);

                        // エラー表示
                        MessageBox.Show(LangManager.Instance.GetMessage(LangMID.E10022022), LangManager.Instance.GetMessage(LangMID.E10011003),
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return false;
                    }
                }

            }
            catch (Exception ex)
            {
                // エラー表示
                MessageBox.Show(LangManager.Instance.GetMessage(LangMID.E10022024) + " " + ex.Message, LangManager.Instance.GetMessage(LangMID.E10011003),
                        MessageBoxButton.OK, MessageBoxImage.Exclamation);
                // Any exception ends the check with message E10022024 followed by the exception
                // text. The unit fields may already hold the form's values by then.
                return false;
            }

            // チェック処理完了
            return true;
        }

        // ------------------------------------------------------------
        // -- ＩＯユニット追加時の重複チェック
        // ------------------------------------------------------------
        private bool CheckIOUnitDuplicate(long iounitId, string ipa, string port)
        {
            // The method returns true when no other unit uses this host and port, compared as
            // strings. The port string comes from the parsed number, so a typed "0502" is compared
            // as "502". A positive ID means edit mode and leaves out the unit's own row, so saving
            // an unchanged host and port does not clash. Any exception returns false, which the
            // caller reports as a duplicate.
            try
            {

                bool exec = false;

                // 変更モード時は、該当ＩＤ（プライマリキー）を除外した重複チェックを行う
                if (iounitId > 0)
                {
                    // 変更モード

                    // ＩＯユニット情報テーブル検索
                    var results = _iounitTable.AsEnumerable()
                                    .Where(dRow => dRow.Field<long>("IoUnitID") != iounitId &&
                                                   dRow.Field<string>("Host") == ipa &&
                                                   dRow.Field<string>("Port") == port)
                                    .Select(dRow => dRow);

                    if (results.FirstOrDefault() != null)
                    {
                        // 指定のＩＯユニット情報が存在している
                        exec = true;
                    }
                }
                else
                {
                    // 登録モード

                    // ＩＯユニット情報テーブル検索
                    var results = _iounitTable.AsEnumerable()
                                    .Where(dRow => dRow.Field<string>("Host") == ipa &&
                                                   dRow.Field<string>("Port") == port)
                                    .Select(dRow => dRow);

                    if (results.FirstOrDefault() != null)
                    {
                        // 指定のＩＯユニット情報が存在している
                        exec = true;
                    }
                }

                if (exec)
                {
                    return false;
                }

            }
            catch
            {
                return false;
            }

            return true;

        }

        // ------------------------------------------------------------
        // -- ＩＯユニット情報登録更新処理（追加処理）
        // ------------------------------------------------------------
        private bool iounitSetToDB()
        {
            // The method opens a connection and inserts the unit with empty remarks and poll time
            // "0". It closes the connection on both the success and the failure path. A failure
            // shows a dialog with the message returned by the insert and returns false.
            bool rt = false;
            string emsg = string.Empty;

            //
            // ＢＲＫデータベースへ接続
            //
            NpgsqlConnection conn = null;
            if (!Utilities.DataBaseUnit.DbConnect.Instance.ConnectPostgre(_brokerIpa, "BRK", ref conn, true))
            {
                // Postgresデータベースサーバー接続エラー
                string info = LangManager.Instance.GetMessage(LangMID.E10021002);   // Postgresデータベースサーバー接続エラー
                string caption = LangManager.Instance.GetMessage(LangMID.E10011004);    // エラー：ダイアログタイトル

                MessageBox.Show(info, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return rt;  // false;
            }

            // ＩＯユニット情報テーブル新規登録
            if (!DbIOUnitInfo.Instance.iounitInfoInsert(
                    conn,
                    "",                 // 一時備考（必要に応じて指定のこと）
                    _iounitIpa,         // 存在チェックを行ったＩＰアドレス
                    _iounitPort.ToString(),  // 存在チェックを行った接続先ＰＯＲＴ番号
                    _iounitModel,       // ＩＯユニットモデル（型式）文字列
                    "0",                // ポーリング時間
                    ref emsg))
            {
                // ＤＢ接続中断
                Utilities.DataBaseUnit.DbConnect.Instance.ClosePostgre(conn);

                string info = emsg;
                string caption = LangManager.Instance.GetMessage(LangMID.E10011004);    // エラー：ダイアログタイトル

                MessageBox.Show(info, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return rt;  // false;
            }

            // ＤＢ接続中断（Ｐｏｓｔｇｒｅｓ）
            Utilities.DataBaseUnit.DbConnect.Instance.ClosePostgre(conn);

            rt = true;
            return rt;
        }

        // ------------------------------------------------------------
        // -- ＩＯユニット情報登録更新処理（変更処理）
        // ------------------------------------------------------------
        private bool iounitUpdateToDB()
        {
            // The flow is the same as in iounitSetToDB, but the row with ID _iounitId is updated
            // and no new one is inserted. The connection is closed on both paths.
            bool rt = false;
            string emsg = string.Empty;

            //
            // ＢＲＫデータベースへ接続
            //
            NpgsqlConnection conn = null;
            if (!Utilities.DataBaseUnit.DbConnect.Instance.ConnectPostgre(_brokerIpa, "BRK", ref conn, true))
            {
                // Postgresデータベースサーバー接続エラー
                string info = LangManager.Instance.GetMessage(LangMID.E10021002);   // Postgresデータベースサーバー接続エラー
                string caption = LangManager.Instance.GetMessage(LangMID.E10011004);    // エラー：ダイアログタイトル

                MessageBox.Show(info, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return rt;  // false;
            }

            // ＩＯユニット情報テーブル変更
            if (!DbIOUnitInfo.Instance.iounitInfoUpdate(
                    conn,
                    "",                         // 一時備考（必要に応じて指定のこと）
                    _iounitIpa,                 // 存在チェックを行ったＩＰアドレス
                    _iounitPort.ToString(),     // 存在チェックを行った接続先ＰＯＲＴ番号
                    _iounitModel,               // ＩＯユニットモデル（型式）文字列
                    "0",                        // ポーリング時間
                    _iounitId,                  // ＩＯユニットＩＤ
                    ref emsg))
            {
                // ＤＢ接続中断
                Utilities.DataBaseUnit.DbConnect.Instance.ClosePostgre(conn);

                string info = emsg;
                string caption = LangManager.Instance.GetMessage(LangMID.E10011004);    // エラー：ダイアログタイトル

                MessageBox.Show(info, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return rt;  // false;
            }

            // ＤＢ接続中断（Ｐｏｓｔｇｒｅｓ）
            Utilities.DataBaseUnit.DbConnect.Instance.ClosePostgre(conn);

            rt = true;
            return rt;
        }

        // ------------------------------------------------------------
        // -- ＩＯユニットＩＤ取得
        // ------------------------------------------------------------
        private long GetUpdatedIOUnitIdFromDB()
        {
            // The method returns -1 when the connection fails. Otherwise the ID comes back through
            // ret from a lookup by host and port. On a lookup failure a dialog is shown and ret is
            // returned as the call left it. btnAddSub treats any value of 0 or below as failure.
            long ret = -1;

            //
            // ＢＲＫデータベースへ接続
            //
            NpgsqlConnection conn = null;
            if (!Utilities.DataBaseUnit.DbConnect.Instance.ConnectPostgre(_brokerIpa, "BRK", ref conn, true))
            {
                // Postgresデータベースサーバー接続エラー
                string info = LangManager.Instance.GetMessage(LangMID.E10021002);   // Postgresデータベースサーバー接続エラー
                string caption = LangManager.Instance.GetMessage(LangMID.E10011004);    // エラー：ダイアログタイトル

                MessageBox.Show(info, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return ret;  // false;
            }

            string emsg = string.Empty;

            // ＩＯユニットＩＤ取得
            if (!DbIOUnitInfo.Instance.iounitInfoGetIOUnitInfoID(
                    conn,
                    _iounitIpa,         // ＩＯユニットＩＰアドレス
                    _iounitPort.ToString(),  // ＩＯユニットＰＯＲＴ番
                    ref ret,
                    ref emsg))
            {
                // ＤＢ接続中断（Ｐｏｓｔｇｒｅｓ）
                Utilities.DataBaseUnit.DbConnect.Instance.ClosePostgre(conn);

                // ＩＯユニットＩＤ取得の失敗
                string info = LangManager.Instance.GetMessage(LangMID.E10021006);   // ＩＯユニットＩＤ取得の失敗
                string caption = LangManager.Instance.GetMessage(LangMID.E10011004);    // エラー：ダイアログタイトル

                MessageBox.Show(info, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return ret;  // false;
            }


            // ＤＢ接続中断（Ｐｏｓｔｇｒｅｓ）
            Utilities.DataBaseUnit.DbConnect.Instance.ClosePostgre(conn);

            return ret;
        }

        // ------------------------------------------------------------
        // -- ＩＯ関連設定情報
        // ------------------------------------------------------------
        private bool ioactionWriteToDB()
        {
            // The completion message is chosen by mode and shown on success. An empty working
            // table means nothing to write, so success is reported without opening a connection.
            // Otherwise all rows are written in one transaction: the first failed insert, update
            // or delete rolls it back, closes the connection, shows the error and returns false.
            // The commit happens only after every row is handled.
            bool rt = false;
            string emsg = string.Empty;
            string msg = string.Empty;

            string cap = LangManager.Instance.GetMessage(LangMID.E10011001);    // 情報：ダイアログタイトル
            if (_opeMode == OPE_MODE_ADD)
            {
                msg = LangManager.Instance.GetMessage(LangMID.E10020002);    // 登録完了メッセージ
            }
            else
            {
                msg = LangManager.Instance.GetMessage(LangMID.E10020004);    // 更新完了メッセージ
            }

            // 一時作業用テンポラリテーブルにデータがない場合は正常終了
            if (!(_tmpIoactTable.Rows.Count > 0))
            {
                MessageBox.Show(msg, cap, MessageBoxButton.OK, MessageBoxImage.Information);
                return true;
            }

            //
            // ＢＲＫデータベースへ接続
            //
            NpgsqlConnection conn = null;
            if (!Utilities.DataBaseUnit.DbConnect.Instance.ConnectPostgre(_brokerIpa, "BRK", ref conn, true))
            {
                // Postgresデータベースサーバー接続エラー
                string info = LangManager.Instance.GetMessage(LangMID.E10021002);   // Postgresデータベースサーバー接続エラー
                string caption = LangManager.Instance.GetMessage(LangMID.E10011004);    // エラー：ダイアログタイトル

                MessageBox.Show(info, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return rt;  // false;
            }

            // トランザクション開始
            NpgsqlTransaction tran = null;
            if (!DbBeginTransaction(conn, ref tran, ref emsg))
            {
                // ＤＢ接続中断（Ｐｏｓｔｇｒｅｓ）
                Utilities.DataBaseUnit.DbConnect.Instance.ClosePostgre(conn);

                string info = emsg;
                string caption = LangManager.Instance.GetMessage(LangMID.E10011004);    // エラー：ダイアログタイトル

                MessageBox.Show(info, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return rt;  // false;
            }

            // 一時テーブルの操作種別に従いＤＢへ反映
            var results = _tmpIoactTable.AsEnumerable()
                              .Select(x => x);

            foreach (var dRow in results)
            {
                // 一時情報取得
                long ioActId = dRow.Field<long?>("IoActID") ?? 0;           // ＩＯ・動作ＩＤ
                long camInfoId = dRow.Field<long?>("CamInfoId") ?? 0;       // カメラ情報ＩＤ
                long ioUnitId = dRow.Field<long?>("IoUnitID") ?? 0;         // ＩＯユニットＩＤ
                int bitPos = dRow.Field<short?>("BitPos") ?? 0;             // ビット位置
                int dwellSec = dRow.Field<int?>("DwellTM") ?? 0;            // 滞在時間(単位:ミリ秒)

                int ope = dRow.Field<int?>("Operation") ?? 0;               // 操作種別


                // 操作種別
                switch (ope)
                {
                    // NONE rows have not changed since loading, so they produce no statement.
                    case TMP_OPE_NONE:  // 0:初期値（ＤＢ読込、または更新完了時）
                        break;

                    // The row's IoUnitID is 0 for rows added in this dialog, so the current
                    // _iounitId is used instead. That ID has just been read back in add mode, or
                    // is the edited unit's ID in edit mode.
                    case TMP_OPE_ADDED:  // 1:新規追加

                        // ＩＯユニットＩＤ
                        ioUnitId = _iounitId;

                        // ＩＯ関連設定情報テーブル新規登録
                        if (!DbIOUnitAction.Instance.iounitActionInsert(
                                conn,
                                camInfoId,
                                ioUnitId,
                                bitPos,
                                dwellSec,
                                ref emsg))
                        {
                            // トランザクションロールバック
                            DbTranRollBack(tran);

                            // ＤＢ接続中断（Ｐｏｓｔｇｒｅｓ）
                            Utilities.DataBaseUnit.DbConnect.Instance.ClosePostgre(conn);

                            string info = emsg;
                            string caption = LangManager.Instance.GetMessage(LangMID.E10011004);    // エラー：ダイアログタイトル

                            MessageBox.Show(info, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                            return rt;  // false;
                        }

                        break;

                    // The update is keyed by IoActID and uses the row's own IoUnitID. Such a row
                    // came from the database, so that is the unit's saved ID.
                    case TMP_OPE_UPDATED: // 2:更新

                        // ＩＯ関連設定情報テーブル一件更新
                        if (!DbIOUnitAction.Instance.iounitActionUpdate(
                                conn,
                                camInfoId,
                                ioUnitId,
                                bitPos,
                                dwellSec,
                                ioActId,
                                ref emsg))
                        {
                            // トランザクションロールバック
                            DbTranRollBack(tran);

                            // ＤＢ接続中断（Ｐｏｓｔｇｒｅｓ）
                            Utilities.DataBaseUnit.DbConnect.Instance.ClosePostgre(conn);

                            string info = emsg;
                            string caption = LangManager.Instance.GetMessage(LangMID.E10011004);    // エラー：ダイアログタイトル

                            MessageBox.Show(info, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                            return rt;  // false;
                        }

                        break;

                    // The delete is keyed by IoActID only. DELETED rows always came from the
                    // database, because DeleteAction removes ADDED rows outright.
                    case TMP_OPE_DELETED: // 3:削除

                        // ＩＯ関連設定情報テーブル一件削除
                        if (!DbIOUnitAction.Instance.iounitActionDeleteByActionId(
                                conn,
                                ioActId,
                                ref emsg))
                        {
                            // トランザクションロールバック
                            DbTranRollBack(tran);

                            // ＤＢ接続中断（Ｐｏｓｔｇｒｅｓ）
                            Utilities.DataBaseUnit.DbConnect.Instance.ClosePostgre(conn);

                            string info = emsg;
                            string caption = LangManager.Instance.GetMessage(LangMID.E10011004);    // エラー：ダイアログタイトル

                            MessageBox.Show(info, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                            return rt;  // false;
                        }

                        break;
                }

            }

            // トランザクションコミット
            DbTranCommit(tran);

            // ＤＢ接続中断（Ｐｏｓｔｇｒｅｓ）
            Utilities.DataBaseUnit.DbConnect.Instance.ClosePostgre(conn);


            // メッセージ表示

            MessageBox.Show(msg, cap, MessageBoxButton.OK, MessageBoxImage.Information);

            rt = true;
            return rt;
        }


        /// <summary>
        /// This wraps BeginTransaction. On an exception, emsg gets a resource text and the
        /// exception message on separate lines, and false is returned for the caller to show.
        /// </summary>
        private bool DbBeginTransaction(NpgsqlConnection conn, ref NpgsqlTransaction tran, ref string emsg)
        {
            try
            {
                tran = conn.BeginTransaction();
            }
            catch (Exception ex)
            {
                emsg = Properties.Resources.dmsg0206 + Environment.NewLine + ex.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// It returns false for a null transaction or when Rollback throws. The exception itself is
        /// dropped.
        /// </summary>
        private bool DbTranRollBack(NpgsqlTransaction tran)
        {
            try
            {
                if (tran == null) return false;
                tran.Rollback();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// It returns false for a null transaction or when Commit throws. The exception itself is
        /// dropped.
        /// </summary>
        private bool DbTranCommit(NpgsqlTransaction tran)
        {
            try
            {
                if (tran == null) return false;
                tran.Commit();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        // ------------------------------------------------------------
        // -- データベース作業テーブルを再作成
        // ------------------------------------------------------------
        private void ReCreateDbTables()
        {
            // ＤＢから作業用テーブルを再取込
            NpgsqlConnection conn = null;
            // This refills _iounitTable and _ioactTable from the database after a save. The rows
            // are cleared first, so if connecting or reading fails the tables are left empty or
            // partly filled. Errors from the connection or from either read are stored in msg, and
            // this method shows no dialog.
            string msg = string.Empty;


            // 従来データをクリア
            _iounitTable.Rows.Clear();
            _ioactTable.Rows.Clear();


            try
            {
                // ＢＲＫ_ＤＢ接続処理
                if (Utilities.DataBaseUnit.DbConnect.Instance.ConnectPostgre(_brokerIpa, "BRK", ref conn, true))
                {
                    // ＩＯユニット情報

                    try
                    {
                        // ＩＯユニット情報レコード取得（ＤＢ格納順）
                        NpgsqlDataReader dr = null;
                        msg = string.Empty;
                        if (DbIOUnitInfo.Instance.iounitInfoGet(conn, ref dr, ref msg))
                        {
                            while (dr.Read())
                            {
                                // Values are read by ordinal, so the _DB_IOUNIT_ constants must
                                // match the column order of iounitInfoGet. Null text columns
                                // become empty strings, and PollTM is always stored as 0.
                                long iounitId = dr.GetInt64(_DB_IOUNIT_ID);
                                string remarks = dr.IsDBNull(_DB_IOUNIT_REMARKS) ? string.Empty : dr.GetString(_DB_IOUNIT_REMARKS);
                                string host = dr.IsDBNull(_DB_IOUNIT_HOST) ? string.Empty : dr.GetString(_DB_IOUNIT_HOST);
                                string port = dr.IsDBNull(_DB_IOUNIT_PORT) ? string.Empty : dr.GetString(_DB_IOUNIT_PORT);
                                string model = dr.IsDBNull(_DB_IOUNIT_MODEL) ? string.Empty : dr.GetString(_DB_IOUNIT_MODEL);

                                // データテンプレートへ格納する
                                DataRow newRow = _iounitTable.NewRow();
                                newRow["IoUnitID"] = iounitId;
                                newRow["Remarks"] = remarks;
                                newRow["Host"] = host;
                                newRow["Port"] = port;
                                newRow["Model"] = model;
                                newRow["PollTM"] = 0;
                                _iounitTable.Rows.Add(newRow);
                            }
                            // The first reader is closed before the second query runs, because one
                            // Npgsql connection allows only one open reader at a time.
                            dr.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        msg = ex.Message;
                    }

                    // ＩＯ関連設定情報取得

                    try
                    {
                        // ＩＯ関連設定情報レコード取得（＊ＤＢ格納順）
                        NpgsqlDataReader dr = null;
                        msg = string.Empty;
                        if (DbIOUnitAction.Instance.iounitActionGet(conn, ref dr, ref msg))
                        {
                            while (dr.Read())
                            {
                                // These ordinals follow the _DB_IOACT_ constants, with no null
                                // checks. The camera IP and GUID come from the camera table copied
                                // in the constructor, which this method does not reload.
                                long ioActId = dr.GetInt64(_DB_IOACT_IOACTID);
                                long camInfoId = dr.GetInt64(_DB_IOACT_CAMINFOID);
                                long ioUnitId = dr.GetInt64(_DB_IOACT_IOUNITID);
                                int bitPos = dr.GetInt16(_DB_IOACT_BITPOS);
                                int dwellTime = dr.GetInt32(_DB_IOACT_DWELLTIME);

                                string camIpa = string.Empty;                           // カメラＩＰアドレス（表示用）
                                string camGuid = string.Empty;                         // カメラＧＵＩＤ（表示用）

                                // カメラ情報ＩＤからカメラＩＰアドレス、カメラＧＵＩＤ取得
                                GetCamIpAndGuid(camInfoId, ref camIpa, ref camGuid);

                                // データテンプレートへ格納する
                                DataRow newRow = _ioactTable.NewRow();
                                newRow["IoActID"] = ioActId;
                                newRow["CamInfoId"] = camInfoId;
                                newRow["IoUnitID"] = ioUnitId;
                                newRow["BitPos"] = bitPos;
                                newRow["DwellTM"] = dwellTime;

                                // Loaded rows are marked NONE, the same mark CopyToTempData gives
                                // them in the working table.
                                newRow["Operation"] = TMP_OPE_NONE;     // 操作（初期値）
                                newRow["CamIpa"] = camIpa;               // カメラＩＰアドレス（表示用）
                                newRow["CamGuid"] = camGuid;             // カメラＧＵＩＤ（表示用）

                                _ioactTable.Rows.Add(newRow);

                            }
                            dr.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        msg = ex.Message;
                    }

                }
                else
                {
                    msg = "Database Connect Error!";
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }

            // The connection is closed only when one was created. This point is reached after both
            // reads, whether or not they succeeded.
            if (conn != null)
            {
                // ＤＢ接続中断
                Utilities.DataBaseUnit.DbConnect.Instance.ClosePostgre(conn);
            }
        }

        // ------------------------------------------------------------------------
        // -- 文字列を整数に変換
        // ------------------------------------------------------------------------
        private int GetInt(string strval, int defval = 0)
        {
            // Int32.TryParse sets its output to 0 when parsing fails, so text such as "" or "12a"
            // yields 0, while "502" yields 502.
            int val = defval;
            Int32.TryParse(strval, out val);
            return val;
        }




    }

}
