namespace ASF950Monitoring.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ASF950Monitoring.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、
        ///   すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   プロセスへ接続
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0001 {
            get {
                return ResourceManager.GetString("LOGMSG0001", resourceCulture);
            }
        }
        
        /// <summary>
        ///    検索対象DB不正検出を行う
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0002 {
            get {
                return ResourceManager.GetString("LOGMSG0002", resourceCulture);
            }
        }
        
        /// <summary>
        ///    検索対象DB不正所外検出はありません
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0003 {
            get {
                return ResourceManager.GetString("LOGMSG0003", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プロセス終了
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0004 {
            get {
                return ResourceManager.GetString("LOGMSG0004", resourceCulture);
            }
        }
        
        /// <summary>
        ///   -高精度インデックス定義数:%1%
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0005 {
            get {
                return ResourceManager.GetString("LOGMSG0005", resourceCulture);
            }
        }
        
        /// <summary>
        ///   -低精度インデックス定義数:%1%
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0006 {
            get {
                return ResourceManager.GetString("LOGMSG0006", resourceCulture);
            }
        }
        
        /// <summary>
        ///   -高精度インデックス 日付:%1%, 定義数:%2%
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0007 {
            get {
                return ResourceManager.GetString("LOGMSG0007", resourceCulture);
            }
        }
        
        /// <summary>
        ///   -低精度インデックス 日付:%1%, 定義数:%2%
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0008 {
            get {
                return ResourceManager.GetString("LOGMSG0008", resourceCulture);
            }
        }
        
        /// <summary>
        ///   -正常（高=0、低=0）
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0009 {
            get {
                return ResourceManager.GetString("LOGMSG0009", resourceCulture);
            }
        }
        
        /// <summary>
        ///   -不正（高&gt;低）
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0010 {
            get {
                return ResourceManager.GetString("LOGMSG0010", resourceCulture);
            }
        }
        
        /// <summary>
        ///   -不正（高&lt;低）
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0011 {
            get {
                return ResourceManager.GetString("LOGMSG0011", resourceCulture);
            }
        }
        
        /// <summary>
        ///    最新のコンバート定義数をチェック
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0012 {
            get {
                return ResourceManager.GetString("LOGMSG0012", resourceCulture);
            }
        }
        
        /// <summary>
        ///   -正常（高数=低数）
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0013 {
            get {
                return ResourceManager.GetString("LOGMSG0013", resourceCulture);
            }
        }
        
        /// <summary>
        ///   -不正（高数≠低数）
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0014 {
            get {
                return ResourceManager.GetString("LOGMSG0014", resourceCulture);
            }
        }
        
        /// <summary>
        ///   クッキー情報の読込みに失敗しました
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG1001 {
            get {
                return ResourceManager.GetString("LOGMSG1001", resourceCulture);
            }
        }
        
        /// <summary>
        ///    DB読み取りエラー：%1%
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG1002 {
            get {
                return ResourceManager.GetString("LOGMSG1002", resourceCulture);
            }
        }
    }
}
