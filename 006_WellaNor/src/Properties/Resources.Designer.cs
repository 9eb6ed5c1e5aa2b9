namespace WellaNor.Properties {
    using System;
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスによって使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WellaNor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての resource lookup のスレッド現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   $Exception=[$Msg],Type=[$Type],Stack=[$Stack] に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ERRLOG_EXCEPTION {
            get {
                return ResourceManager.GetString("ERRLOG_EXCEPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Client Address : $clientAddr に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_007 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_007", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Connect (Closed by Server) : $clientAddr に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_009 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_009", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Disconnect  : $clientAddr に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_010 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_010", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Receive (Error &lt;0) [$recvLength] | $recvMsg に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_101 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_101", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Received Data Format Error ($IVALID) | $recvMsg に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_102 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_102", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Receive (detailInfo=true) | $recvMsg に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_103 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_103", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Receive (detailInfo=false) | $recvMsg に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_104 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_104", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Receive (Unknown) | $recvMsg に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_105 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_105", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Send (SrvStatus[$nodeType]=$serverSts) | $sndMsg に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_111 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_111", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Send (detailInfo=true) | $sndMsg に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_112 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_112", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Send (detailInfo=false) | $sndMsg に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_113 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_113", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Send (Standard Error)  $sndMsg に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_114 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_114", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Send (Job Exec Error) $sndMsg に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_115 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_115", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Send (Free Format) $sndMsg に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_116 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_116", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Send (Job Exec Info) $sndMsg に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_117 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_117", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Send (Status Request to unknown.) $sndMsg に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LOG_MAINPROC_118 {
            get {
                return ResourceManager.GetString("LOG_MAINPROC_118", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Error Case.([$receivedStr]) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string mbx0001 {
            get {
                return ResourceManager.GetString("mbx0001", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ★　Reception error.　★\r\n\r\nIncorrect data received.\r\n\r\n----------\r\nReceived data：&lt;Node type&gt;&lt;Message type&gt;[Job name]|[Message] に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string mbx0002 {
            get {
                return ResourceManager.GetString("mbx0002", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ★　Reception error.　\r\n\r\nIncorrect data received.\r\n\r\nError if the received data is not less than $500 digits.\r\nReceived data：&lt;Node type&gt;&lt;Message type&gt;[Job name]|[Message] に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string mbx0003 {
            get {
                return ResourceManager.GetString("mbx0003", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ★　Updating software beginning
        ///
        ///Currently the display of the error message is unstable.
        ///
        ///Error situations experienced until Ver5.0.0 will disappear
        ///when Ver5.0.0 is applied.
        ///
        ///■Comments in detail
        ///
        ///[1] Jobs that interlocks with another job that has set the warning display,
        ///the warning is displayed.
        ///
        ///[2] After the display of Job1 Design set number of error display job1 [3] so that
        ///    a display of the error showing is no longer possible.
        ///
        ///[3] In error window, You can display by setting up 500 items you set for error
        ///    window display number, the cause of the previous point is Setting for
        ///    displaying a 501st or more line.
        ///
        ///    Since it is software error, the entire operation has stopped.　に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string mbx0004 {
            get {
                return ResourceManager.GetString("mbx0004", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ★　Updating software beginning.　
        ///
        ///The new restrictions were made about the number of frames.
        /// 1. Number of frames displayed on the error screen
        ///」 The maximum number of display of 500
        ///
        ///When frame number of an error of the displayed error screen is not less than 500,
        ///a software error occurs.
        ///
        ///The software error causes, all operations to stop.
        ///　に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string mbx0005 {
            get {
                return ResourceManager.GetString("mbx0005", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Received Data Format Error
        ///
        ///Received data impossible to analyze
        ///
        ///If the received character string less than 9 bytes,
        ///and exit the software occurs.
        ///Received character string : [{0}] に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string mbx0006 {
            get {
                return ResourceManager.GetString("mbx0006", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Are you sure you want to close the error check tool?
        /// </summary>
        public static string mbx0007 {
            get {
                return ResourceManager.GetString("mbx0007", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Open_Error screen に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string mnu0001 {
            get {
                return ResourceManager.GetString("mnu0001", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Close_Close the error screen に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string mnu0002 {
            get {
                return ResourceManager.GetString("mnu0002", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Error sound setting に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string mnu0003 {
            get {
                return ResourceManager.GetString("mnu0003", resourceCulture);
            }
        }
        
        /// <summary>
        ///   受信状況表示 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string mnu0004 {
            get {
                return ResourceManager.GetString("mnu0004", resourceCulture);
            }
        }
        
        /// <summary>
        ///   $dateTime | Node : $node に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg0001 {
            get {
                return ResourceManager.GetString("msg0001", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Node name : [$node] に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg0002 {
            get {
                return ResourceManager.GetString("msg0002", resourceCulture);
            }
        }
        
        /// <summary>
        ///   IP Address : [$clientAddr] に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg0003 {
            get {
                return ResourceManager.GetString("msg0003", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Node ($node) からの受信を検知しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg0004 {
            get {
                return ResourceManager.GetString("msg0004", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Node ($node) からの受信を検知しました。
        ///
        ///node 名は正しい定義ですか？
        ///$enterなど改行が含まれていますか？
        /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg0005 {
            get {
                return ResourceManager.GetString("msg0005", resourceCulture);
            }
        }
        
        /// <summary>
        ///   -------------------------------
        ///
        ///変数の設定が異常です。
        ///もしくは内部エラーが発生しました。
        ///
        ///-------------------------------
        ///・起動時刻が現在時刻から1時間以内であること。
        ///・異常終了する場合は、ログファイルが生成されるので、ログの内容を確認してください。
        /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg0006 {
            get {
                return ResourceManager.GetString("msg0006", resourceCulture);
            }
        }
        
        /// <summary>
        ///   FM ERROR CHECK TOOL に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg0101 {
            get {
                return ResourceManager.GetString("msg0101", resourceCulture);
            }
        }
        
        /// <summary>
        ///   2000 または 2005 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg0102 {
            get {
                return ResourceManager.GetString("msg0102", resourceCulture);
            }
        }
        
        /// <summary>
        ///   IP ($node) からの受信を検知しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg0105 {
            get {
                return ResourceManager.GetString("msg0105", resourceCulture);
            }
        }
        
        /// <summary>
        ///   IP ($node) からの受信を検知しました。
        ///
        ///IP 名は正しい定義ですか？
        ///$enterなど改行が含まれていますか？
        /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg0108 {
            get {
                return ResourceManager.GetString("msg0108", resourceCulture);
            }
        }
        
        /// <summary>
        ///   [$time] | FMNode Recevied. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg0113 {
            get {
                return ResourceManager.GetString("msg0113", resourceCulture);
            }
        }
        
        /// <summary>
        ///   -------------------------------
        ///
        ///XMLファイルの読み取りに失敗しました。
        ///存在し無い可能性があります。
        ///
        ///-------------------------------
        ///・実行ディレクトリと実行中の Jarファイルと同じディレクトリにある
        ///　FmRecvSetting.xml ファイルを読み出すようにしています。
        ///・ファイルが存在することを確認してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg0136 {
            get {
                return ResourceManager.GetString("msg0136", resourceCulture);
            }
        }
        
        /// <summary>
        ///   -------------------------------
        ///
        ///プロセス重複回避機能が重複を検出しました。
        ///フォルダロック解除時に例外が発生しました。
        ///
        ///-------------------------------
        ///・本処理終了時にロックディレクトリを削除しますが、削除が
        ///　失敗しました。
        ///　ロックディレクトリ：{0}
        ///・ソフトを終了してロックディレクトリを探してください。
        ///※ロック用のフォルダが残存したままだと次回起動が出来ません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg0137 {
            get {
                return ResourceManager.GetString("msg0137", resourceCulture);
            }
        }
        
        /// <summary>
        ///   -------------------------------
        ///
        ///プロセス重複回避機能が重複を検出しました。
        ///このプログラムが起動済みであるため、このプロセスは終了します。
        ///
        ///-------------------------------
        ///・ツールが起動中かどうかタスクバーを確認してください。
        ///・起動中でない場合は {0} を削除してから再起動してください。
        ///・本処理でアプリケーションを終了します。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg0138 {
            get {
                return ResourceManager.GetString("msg0138", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Error! Check the number of commas at the end of the character string received! に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg0139 {
            get {
                return ResourceManager.GetString("msg0139", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エラー状態リストに追加しました。
        /// </summary>
        public static string msg1006 {
            get {
                return ResourceManager.GetString("msg1006", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サーバー状態更新 - 成功しました。
        /// </summary>
        public static string msg2001 {
            get {
                return ResourceManager.GetString("msg2001", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サーバー状態更新 - 警告です。
        /// </summary>
        public static string msg2002 {
            get {
                return ResourceManager.GetString("msg2002", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サーバー状態更新 - エラーです。
        /// </summary>
        public static string msg2003 {
            get {
                return ResourceManager.GetString("msg2003", resourceCulture);
            }
        }
        
        /// <summary>
        ///   失敗：サーバーからの受信失敗によりジョブの状態を不明にしました。
        /// </summary>
        public static string msg2004 {
            get {
                return ResourceManager.GetString("msg2004", resourceCulture);
            }
        }
        
        /// <summary>
        ///   MbxD 失敗：サーバーからの受信失敗によりジョブの状態を不明にしました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2004D {
            get {
                return ResourceManager.GetString("msg2004D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NotifyIconCase.失敗：サーバーからの受信失敗によりジョブの状態を不明にしました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2004D001 {
            get {
                return ResourceManager.GetString("msg2004D001", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NotifyIconCase.失敗：サーバーからの受信失敗によりジョブの状態を不明にしました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2004D002 {
            get {
                return ResourceManager.GetString("msg2004D002", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NotifyIconCase.失敗：ジョブ連携先あり。自分に何かあって受信しなかった。未達箇所の表示。かつ、ジョブ連携先への伝搬。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2004D003 {
            get {
                return ResourceManager.GetString("msg2004D003", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NotifyIconCase.失敗：ジョブ連携先あり。でも相手に異常通知して伝搬はしない場合。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2004D004 {
            get {
                return ResourceManager.GetString("msg2004D004", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NotifyIconCase.失敗：ジョブ連携先あり。でも相手に伝播しない。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2004D005 {
            get {
                return ResourceManager.GetString("msg2004D005", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NotifyIconCase.失敗：ジョブ連携先あり。でも相手に異常通知して伝搬はしない場合。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2004D006 {
            get {
                return ResourceManager.GetString("msg2004D006", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NotifyIconCase.失敗：ジョブ連携先前提インタロックアラートジョブ設定なし。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2004D007 {
            get {
                return ResourceManager.GetString("msg2004D007", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NotifyIconCase.失敗：ジョブ連携先必須ジョブGroup指定あり ジョブはなくても良い。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2004D008 {
            get {
                return ResourceManager.GetString("msg2004D008", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NotifyIconCase.失敗：撃チ優秀撃異常なら警告を出す指定あり 撃ち優司奪は出ない旨表示。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2004D009 {
            get {
                return ResourceManager.GetString("msg2004D009", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NotifyIconCase.失敗：ジョブ連携先あり。でも相手に異常通知して伝搬はしない場合。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2004DUNK {
            get {
                return ResourceManager.GetString("msg2004DUNK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   警告：サーバーからの受信失敗によりジョブの状態を不明にしました。
        /// </summary>
        public static string msg2005 {
            get {
                return ResourceManager.GetString("msg2005", resourceCulture);
            }
        }
        
        /// <summary>
        ///   MbxD NotifyIconCase.警告：警告設定でジョブがリターンコードと異常値で警告を
        ///表示する設定を行ったが、サーバーからの受信失敗により
        ///ジョブの状態を不明になった際に表示する内容
        /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2005D {
            get {
                return ResourceManager.GetString("msg2005D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   異常の発生により、リターンコードが否認しました。
        /// </summary>
        public static string msg2006 {
            get {
                return ResourceManager.GetString("msg2006", resourceCulture);
            }
        }
        
        /// <summary>
        ///   MbxD NotifyIconCase.異常の発生により、リターンコードが否認しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2006D {
            get {
                return ResourceManager.GetString("msg2006D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NotifyIconCase.　ジョブ開始したあと失敗して先方へジョブ連携しない場合に表示。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2007 {
            get {
                return ResourceManager.GetString("msg2007", resourceCulture);
            }
        }
        
        /// <summary>
        ///   過負荷状態 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2008 {
            get {
                return ResourceManager.GetString("msg2008", resourceCulture);
            }
        }
        
        /// <summary>
        ///   未達位置：このノードのジョブ で受信に失敗しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2009 {
            get {
                return ResourceManager.GetString("msg2009", resourceCulture);
            }
        }
        
        /// <summary>
        ///    ※MbxD関数NotifyIconCase.に該当
        /// 未達位置自分が前提ジョブを受信できていない｜　（ジョブ先連携はあり） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2009D1 {
            get {
                return ResourceManager.GetString("msg2009D1", resourceCulture);
            }
        }
        
        /// <summary>
        ///    ※MbxD関数NotifyIconCase.に該当
        /// 未達位置自分が前提ジョブを受信できていない｜（ジョブ先連携はなし） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2009D2 {
            get {
                return ResourceManager.GetString("msg2009D2", resourceCulture);
            }
        }
        
        /// <summary>
        ///    ※MbxD関数NotifyIconCase.に該当
        /// 
        /// 失敗：自分ではない他機器が自分に未達アラートを飛ばしてきた場合 
        ///
        /// 未達位置（ご参考）：
        /// ACA03：さんジョブに対するアラート設定があり、aaa機器が受けてaaa機器が発報しにきた。
        ///
        /// そこからジョブ連携がついている場合error connect  | 伝播する旨を表示する。
        /// ジョブ連携が無い場合error connect  | 表示だけする。【こちらからはジョブ伝達しない】
        ///
        ///上記エラーの状況を指す。
        /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2009D3 {
            get {
                return ResourceManager.GetString("msg2009D3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   未達位置：自分がファイル送信に失敗したことによりジョブ失敗が異常終了しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2009F {
            get {
                return ResourceManager.GetString("msg2009F", resourceCulture);
            }
        }
        
        /// <summary>
        ///   未達位置：不明。でも異常表示させたいので、下記の対応を実施。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2009UNK {
            get {
                return ResourceManager.GetString("msg2009UNK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   対応：異常が終了したことにより、後続のジョブが異常終了しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2010 {
            get {
                return ResourceManager.GetString("msg2010", resourceCulture);
            }
        }
        
        /// <summary>
        ///   MbxD NotifyIconCase.対応：異常が終了したことにより、後続のジョブが異常終了しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2010D {
            get {
                return ResourceManager.GetString("msg2010D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   対応：記憶領域不足あるいはメモリ不足により異常終了しました。
        /// </summary>
        public static string msg2011 {
            get {
                return ResourceManager.GetString("msg2011", resourceCulture);
            }
        }
        
        /// <summary>
        ///   MbxD NotifyIconCase.対応：記憶領域不足あるいはメモリ不足により異常終了しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2011D {
            get {
                return ResourceManager.GetString("msg2011D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   対応：接続エラーにより、異常が終了しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2012 {
            get {
                return ResourceManager.GetString("msg2012", resourceCulture);
            }
        }
        
        /// <summary>
        ///   MbxD NotifyIconCase.対応：接続エラーにより、異常が終了しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2012D {
            get {
                return ResourceManager.GetString("msg2012D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   対策：ジョブモニタに詳細情報あり。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2013 {
            get {
                return ResourceManager.GetString("msg2013", resourceCulture);
            }
        }
        
        /// <summary>
        ///   MbxD に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2013D {
            get {
                return ResourceManager.GetString("msg2013D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   対策：エラー発生時の画面を再度確認してください。詳細エラー情報を確認する。
        /// </summary>
        public static string msg2014 {
            get {
                return ResourceManager.GetString("msg2014", resourceCulture);
            }
        }
        
        /// <summary>
        ///   MbxD に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2014D {
            get {
                return ResourceManager.GetString("msg2014D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   対応：以下いずれかの異常が発生しました。
        /// 
        /// 　①.過負荷
        /// 　②通信エラー
        /// 　　本体％２０１％異常が発生しているためFM通信が不能になっている。
        /// 　　　⇒１％異常が発生したケースの異常を回復した上で　ファイルマネージメントシステムを再起動
        /// 　　（システム設計書参照：４．４　FMパッケージ立ち上げ手順）
        /// 　　　⇒
        /// 　　③本体負荷。
        /// 　③.メモリ不足
        ///
        /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2015 {
            get {
                return ResourceManager.GetString("msg2015", resourceCulture);
            }
        }
        
        /// <summary>
        ///   MbxD に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2015D3 {
            get {
                return ResourceManager.GetString("msg2015D3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   対策：詳細情報が公民で無理おする場合は一度パッケージを再起動してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2016 {
            get {
                return ResourceManager.GetString("msg2016", resourceCulture);
            }
        }
        
        /// <summary>
        ///   MbxD に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg2016D {
            get {
                return ResourceManager.GetString("msg2016D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ： 対応：ファイルパスを見直しください。対象が接続先の場合、切断し接続してください。
        /// </summary>
        public static string msg3001 {
            get {
                return ResourceManager.GetString("msg3001", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ： 対応：接続先505番の接続を解除中です。しばらく操作をお待ちください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg3002 {
            get {
                return ResourceManager.GetString("msg3002", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ： 対応：ディスクフル。ディスクの空きを増やしてから再度処理を行ってください。接続先候補がない場合(送信中でもなく、受信中でもない）非表示する。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg3003 {
            get {
                return ResourceManager.GetString("msg3003", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ： 対応：これを表示する場合、 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg3004 {
            get {
                return ResourceManager.GetString("msg3004", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ： 対応：これを表示する場合、、ファイルマネージメントシステムを再起動してください。　※通信エラーが発生ケース。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string msg3005 {
            get {
                return ResourceManager.GetString("msg3005", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ： 対応：これを表示する場合、同様の動作が何度も行われていることが考えられます。管理者にお伝えください。
        /// </summary>
        public static string msg3006 {
            get {
                return ResourceManager.GetString("msg3006", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ASF サーバー受信状況表示 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string NotifyIconTitle {
            get {
                return ResourceManager.GetString("NotifyIconTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   1 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string trv0001 {
            get {
                return ResourceManager.GetString("trv0001", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エラー(340) | 2009 未達位置：ファイル送信失敗によりジョブが失敗しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string trv0002 {
            get {
                return ResourceManager.GetString("trv0002", resourceCulture);
            }
        }
        
        /// <summary>
        ///   最新の受信状況 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string trv0003 {
            get {
                return ResourceManager.GetString("trv0003", resourceCulture);
            }
        }
        
        /// <summary>
        ///   異常(500) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string trv0004 {
            get {
                return ResourceManager.GetString("trv0004", resourceCulture);
            }
        }
        
        /// <summary>
        ///   未達警告(4) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string trv0005 {
            get {
                return ResourceManager.GetString("trv0005", resourceCulture);
            }
        }
        
        /// <summary>
        ///   正常(1) | 0002 Node(fmerrtool002) | 受信状態は正常です。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string trv0006 {
            get {
                return ResourceManager.GetString("trv0006", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Node(braririx_CSC_NODE02) | ErrStatus(2000) | ErrReturnCode(00006) | Msg(NONE) | ErrEndTime(202006/03 17:40:05) | 対応：漢字。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string trv0007 {
            get {
                return ResourceManager.GetString("trv0007", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Node(braririx_CSC_NODE02) | 05005 | bbbbⅠｃｅｎsaaaaa | ErrStatus(2000) | ErrReturnCode(00005) | Msg(NONE) | ErrEndTime(202006/03 17:39:53) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string trv0008 {
            get {
                return ResourceManager.GetString("trv0008", resourceCulture);
            }
        }
    }
}
