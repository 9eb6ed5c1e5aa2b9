namespace asf900ImgGC.Properties {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("asf900ImgGC.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   このリソース型を使用して、すべてのリソース検索に対して現在のスレッドの CurrentUICulture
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
        ///   「画像データバッチ起動」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0001 {
            get {
                return ResourceManager.GetString("LOGMSG0001", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「画像データバッチ終了」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0002 {
            get {
                return ResourceManager.GetString("LOGMSG0002", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「バッチ起動の引数が不足：{0}」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0003 {
            get {
                return ResourceManager.GetString("LOGMSG0003", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「バッチ起動で指定された引数が不正です。：{0},{1}」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0004 {
            get {
                return ResourceManager.GetString("LOGMSG0004", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「The directory set to save files is {0}」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG0005 {
            get {
                return ResourceManager.GetString("LOGMSG0005", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「OMMパスワードの取得に失敗しました。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG1001 {
            get {
                return ResourceManager.GetString("LOGMSG1001", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「DB情報一覧取得(デフォルト):{0},{1}」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG1002 {
            get {
                return ResourceManager.GetString("LOGMSG1002", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「DB情報一覧取得SQL指令:{0}」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG1003 {
            get {
                return ResourceManager.GetString("LOGMSG1003", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「DB情報一覧取得結果:{0}」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG1004 {
            get {
                return ResourceManager.GetString("LOGMSG1004", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「格納先DB接続に失敗しました。{0}」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG1007 {
            get {
                return ResourceManager.GetString("LOGMSG1007", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「DB情報一覧取得に失敗しました。{0}」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LOGMSG1008 {
            get {
                return ResourceManager.GetString("LOGMSG1008", resourceCulture);
            }
        }
    }
}
