/*
 * Dialog that registers or edits one I/O Unit Manager connection (host and port) in the terminal
 * information table of the PostgreSQL database at the broker address. The constructor picks add or
 * edit mode, fills default values and sets the localized captions. Each save button goes through
 * btnAddSub, which validates the address and then the port before calling either the insert or the
 * update routine. Callers read the static _status after the dialog closes: it is reset to -1 on
 * construction and set to 0 only after a successful database write.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;

using Npgsql;

using CydeRio.Utilities;                   // ••• V2.0.4 (WIN10対応版)
using CydeRio.Utilities.DataBaseUnit;      // ••• V2.0.4 (WIN10対応版)

namespace CydeRio.SubWindows
{
    /// <summary>
    /// IOManagerAdd.xaml の相互作用ロジック
    /// </summary>
    public partial class IOManagerAdd : Window
    {
        /// <summary>
        /// Mode values compared against the constructor's mode argument; any value other than
        /// TERM_MODE_EDIT is saved as an insert in btnAddSub.
        /// </summary>
        private const int TERM_MODE_ADD = 0;
        private const int TERM_MODE_EDIT = 1;

        // ••• デフォルトポート番号
        private const string DEFAULT_PORT = "9900";

        /// <summary>
        /// Broker address, used both as the database host for every connection and as the default
        /// host text in a new entry.
        /// </summary>
        private string _strBrIpAddress = string.Empty;

        /// <summary>
        /// Starts at -1 and is replaced by the caller's mode in the constructor.
        /// </summary>
        private int _intTerminalMode = -1;

        /// <summary>
        /// Terminal type passed unchanged into both the insert and the update.
        /// </summary>
        private string _termType = string.Empty;

        // ••• 端末管理情報（Sequence No.集）
        private int seqTerminal;
        // ••• 端末管理情報テーブル
        private DataTable _termtbl;

        /// <summary>
        /// ステータス（0：正常（OK），-1：異常（NG））
        /// </summary>
        public static int _status = -1;

        /// <summary>
        /// clientIp and clientPort are only shown in edit mode, and clientSeq identifies the row to
        /// update, with a negative value meaning a new entry.
        /// </summary>
        public IOManagerAdd(DataTable terminalTable, string brkIpa, string termType, string clientIp, string clientPort, int clientSeq, int mode)
        {
            this.InitializeComponent();

            // _status is static and shared by every instance, so it is reset here and a result
            // left by an earlier dialog is not reported as this dialog's result.
            _status = -1;   // ステータス初期化

            _strBrIpAddress = brkIpa;
            _intTerminalMode = mode;
            _termType = termType;

            // ••• 端末管理情報テーブル
            _termtbl = new DataTable();
            // DataTable.Copy gives this dialog its own table with the caller's structure and rows.
            _termtbl = terminalTable.Copy();

            // ••• 変更モードの場合
            if (_intTerminalMode == IOManagerAdd.TERM_MODE_EDIT)
            {
                // The caller's values are filled in only in edit mode; in add mode the fields
                // start from the defaults below.
                txtHost.Text = clientIp;
                txtPort.Text = clientPort;
            }

            // ••• ホスト名が空の場合
            if (string.IsNullOrEmpty(txtHost.Text))
            {
                // Runs when the host field is still empty, in add mode or in edit mode with an
                // empty clientIp, so the broker address becomes the suggested host.
                txtHost.Text = brkIpa;
            }

            // ••• ポート番号が空の場合
            if (string.IsNullOrEmpty(txtPort.Text))
            {
                // For example, a new entry opens with the broker address and port 9900.
                txtPort.Text = DEFAULT_PORT;
            }

            // ••• Sequence No.
            seqTerminal = clientSeq;

            // ••• 新規モードの場合，Sequence No.には-1が設定されている
            if (seqTerminal < 0)
            {
                // Edit mode with a negative sequence is turned into add mode here, after the host
                // and port were already filled, so the passed values are saved as a new row
                // instead of updating one.
                _intTerminalMode = IOManagerAdd.TERM_MODE_ADD;
            }

            // Captions come from LangManager by message ID so the dialog follows the selected
            // language.
            lblIOMgrInfo.Content = LangManager.Instance.GetMessage(20014005L);
            lblIpAddress.Content = LangManager.Instance.GetMessage(20014006L);
            lblPort.Content = LangManager.Instance.GetMessage(10013002L);

            btnAdd.Content = LangManager.Instance.GetMessage(10012001L);
            btnClose.Content = LangManager.Instance.GetMessage(10012019L);
            btnAddClose.Content = LangManager.Instance.GetMessage(10012020L);

            // Edit mode replaces the two save button captions set just above.
            if (_intTerminalMode == IOManagerAdd.TERM_MODE_EDIT)
            {
                btnAdd.Content = LangManager.Instance.GetMessage(10012002L);
                btnAddClose.Content = LangManager.Instance.GetMessage(10012021L);
            }

        }

        /// <summary>
        /// 追加ボタン(btnAdd)押下処理
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">イベント引数</param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The result of btnAddSub is not needed here because this button keeps the dialog open
            // either way.
            this.btnAddSub();
        }

        /// <summary>
        /// 終了ボタン(btnClose)押下処理
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">イベント引数</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing does not change _status, so it stays -1 unless a save succeeded earlier in
            // this dialog.
            this.Close();
        }

        /// <summary>
        /// 追加＆終了ボタン(btnAddClose)押下処理
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">イベント引数</param>
        private void btnAddClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes only when the save succeeded, so after a failed check or database error the
            // user can correct the input.
            if (this.btnAddSub() == true)
            {
                this.Close();
            }
        }

        /// <summary>
        /// 追加処理
        /// </summary>
        private bool btnAddSub()
        {
            // ••• IPアドレスのチェック処理
            if (this.addressCheck() == false)
            {
                // Checks run in order and the first failure stops the save, so the port is not
                // checked while the address is invalid.
                return (false);
            }

            // ••• ポート番号のチェック処理
            if (this.portCheck() == false)
            {
                return (false);
            }

            // ••• 変更モードでない場合
            if (_intTerminalMode != IOManagerAdd.TERM_MODE_EDIT)
            {

                // ••• 端末管理情報の設定
                if (this.terminalSetToDB() == false)
                {
                    // In add mode the same host and port can be inserted again each time Add is
                    // pressed, because nothing here checks for an existing row.
                    return (false);
                }

            }
            else
            {
                // ••• 端末管理情報の更新
                if (this.terminalUpdateToDB() == false)
                {
                    // The update is keyed by seqTerminal, the sequence passed to the constructor.
                    return (false);
                }

            }

            // Reached only when the database write succeeded.
            _status = 0;

            // btnAddClose uses this value to decide whether to close.
            return (true);
        }

        /// <summary>
        /// IPアドレスチェック
        /// </summary>
        /// <returns>true:正常,false:異常</returns>
        private bool addressCheck()
        {
            // ••• 戻り値
            bool retVal = false;

            // ••• IPアドレス
            string strIpAddress = this.txtHost.Text;

            // ••• IPアドレスのチェック結果
            if (Utility.Instance.ipV4AddressCheck(strIpAddress) == false)
            {
                // Any message about the invalid address has to come from Utility, because this
                // method shows none itself.
                return (retVal);
            }

            // ••• チェックＯＫの場合
            retVal = true;
            // The text is passed without trimming, so the check sees exactly what the user typed.
            return (retVal);

        }

        /// <summary>
        /// ポート番号チェック
        /// </summary>
        /// <returns>true:正常,false:異常</returns>
        private bool portCheck()
        {
            // ••• 戻り値
            bool retVal = false;

            // ••• ポート番号のチェック
            if (Utility.Instance.portNoCheck(this.txtPort.Text, true) == false)
            {
                // Result of Utility.portNoCheck on the raw port text, with true as its second
                // argument.
                return (retVal);
            }

            // ••• チェックＯＫの場合
            retVal = true;
            return (retVal);

        }

        /// <summary>
        /// 端末管理情報の設定
        /// </summary>
        /// <returns>true:正常,false:異常</returns>
        private bool terminalSetToDB()
        {
            // ••• 戻り値
            bool retVal = false;

            // ••• 実行結果メッセージ
            string rtnMessage = string.Empty;

            // ••• I/O Unit Manager（コネクションのみ）
            string termName = "";
            // ••• LANのIPアドレス
            string termHost = this.txtHost.Text;
            // ••• LANポート番号
            string termPort = this.txtPort.Text;
            // ••• Afmsイベント配信有効／無効
            string termAfmsSndFlg = "0";
            // ••• 説明
            string termNote = "";
            // ••• 端末種別
            string termType = _termType;
            // ••• 配置装置
            string termPriunitPosition = "3";
            // ••• コネクション
            NpgsqlConnection conn = null;

            // ••• コネクションを確立する
            if (DbConnect.Instance.ConnectPostgre(_strBrIpAddress, "BRK", ref conn, true) == false)
            {
                // A failed connection shows a generic error and nothing is written, so _status
                // stays -1.
                string errMsg = LangManager.Instance.GetMessage(10021002L);
                string errTitle = LangManager.Instance.GetMessage(10011004L);
                MessageBox.Show(errMsg, errTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return (retVal);
            }

            // A new row gets an empty name and note, AFMS flag "0" and position "3", together with
            // the entered host and port.
            if (DbTerminalInfo.Instance.terminalInfoInsert(conn, termType, termName, 
                                                            termNote, termHost, termPort, 
                                                            termPriunitPosition, termAfmsSndFlg, 
                                                            ref rtnMessage) == false)
            {
                // The connection is closed before the error box is shown, and rtnMessage from the
                // insert call is used as the message text.
                DbConnect.Instance.ClosePostgre(conn);
                string errTitle = LangManager.Instance.GetMessage(10011004L);
                MessageBox.Show(rtnMessage, errTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return (retVal);
            }

            // ••• コネクションを閉じる
            DbConnect.Instance.ClosePostgre(conn);

            // The success message is shown before returning true, so Add&Close shows it and then
            // closes.
            string okMsg = LangManager.Instance.GetMessage(10020002L);
            string okTitle = LangManager.Instance.GetMessage(10011001L);
            MessageBox.Show(okMsg, okTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            retVal = true;
            return (retVal);
        }

        /// <summary>
        /// 端末管理情報の更新
        /// </summary>
        /// <returns>true:正常,false:異常</returns>
        private bool terminalUpdateToDB()
        {
            // ••• 戻り値
            bool retVal = false;

            // ••• 実行結果メッセージ
            string rtnMessage = string.Empty;

            // ••• I/O Unit Manager（コネクションのみ）
            string termName = "";
            // ••• LANのIPアドレス
            string termHost = this.txtHost.Text;
            // ••• LANポート番号
            string termPort = this.txtPort.Text;
            // ••• Afmsイベント配信有効／無効
            string termAfmsSndFlg = "0";
            // ••• 説明
            string termNote = "I/O Unit Manager";
            // ••• 端末種別
            string termType = _termType;
            // ••• 配置装置
            string termPriunitPosition = "3";
            // ••• コネクション
            NpgsqlConnection conn = null;

            // ••• コネクションを確立する
            if (DbConnect.Instance.ConnectPostgre(_strBrIpAddress, "BRK", ref conn, true) == false)
            {
                // Same connection handling as in terminalSetToDB, using the broker address and the
                // "BRK" argument.
                string errMsg = LangManager.Instance.GetMessage(10021002L);
                string errTitle = LangManager.Instance.GetMessage(10011004L);
                MessageBox.Show(errMsg, errTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return (retVal);
            }

            // Unlike the insert, the update writes the note "I/O Unit Manager" and adds
            // seqTerminal to select the row.
            if (DbTerminalInfo.Instance.terminalInfoUpdate(conn, termType, termName,
                                                            termNote, termHost, termPort,
                                                            termPriunitPosition, termAfmsSndFlg,
                                                            seqTerminal, ref rtnMessage) == false)
            {
                // The connection is closed on both this failure path and the success path below.
                DbConnect.Instance.ClosePostgre(conn);
                string errTitle = LangManager.Instance.GetMessage(10011004L);
                MessageBox.Show(rtnMessage, errTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return (retVal);
            }

            // ••• コネクションを閉じる
            DbConnect.Instance.ClosePostgre(conn);

            // Uses a different success message ID from the insert routine.
            string okMsg = LangManager.Instance.GetMessage(10020004L);
            string okTitle = LangManager.Instance.GetMessage(10011001L);
            MessageBox.Show(okMsg, okTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            retVal = true;
            return (retVal);
        }
    }
}
