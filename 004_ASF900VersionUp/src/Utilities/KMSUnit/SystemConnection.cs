using System;

namespace ASF900VersionUp.Utilities.KMSUnit
{
    /// <summary>
    /// Version and product details recorded for an installation; the fields are public and a
    /// default instance holds null strings and zero codes.
    /// </summary>
    public struct InstallationInfo
    {
        /// <summary>3.2.1.1追加2020Updete  本体暗号化バージョン </summary>
        public string EncryptedVersion;
        /// <summary>プロダクトカテゴリ </summary>
        public string ProductCategory;
        /// <summary> 型式</summary>
        public string ModelCode;
        /// <summary>仕向地  </summary>
        public int DestinationsCode;
    }

    /// <summary>
    ///  ソフトキー情報本体レコード
    /// 件名：構成定義取込
    /// 概  要：ソフトキー情報本体レコードを定義する。
    /// 作成日付：　2013/04/16
    /// </summary>

    public struct RegistKeyInfoMain
    {
        /// <summary>登録キー </summary>
        public string RegistKey;

        /// <summary>登録番号   </summary>
        public string RegistrationNo;

        /// <summary>製品番号  </summary>
        public string ProductNo;

        /// <summary>カテゴリ　 </summary>
        public int Category;

        /// <summary>ソフトカテゴリー</summary>
        public int SoftCategory;

        /// <summary>仕向地  </summary>
        public int Destinations;

        /// <summary>登録日  </summary>
        public DateTime RegistrationDate;

        /// <summary>理由あるか </summary>
        public int RegistrationExistence;
    }

    /// <summary>
    /// ソフトキー情報オプションレコード
    /// 件名：構成定義取込
    /// 概  要：ソフトキー情報オプションレコードを定義する。
    /// 作成日付：　2013/04/16
    /// </summary>

    public struct RegistKeyInfoOption
    {
        /// <summary>登録キー </summary>
        public string RegistKey;

        /// <summary>登録番号</summary>
        public string RegistrationNo;

        /// <summary>製品番号　 </summary>
        public string ProductNo;

        /// <summary>カテゴリ　 </summary>
        public int Category;

        /// <summary>機能 </summary>
        public int Function;

        /// <summary>登録日</summary>
        public DateTime RegistrationDate;

        /// <summary>理由あるか</summary>
        public int RegistrationExistence;
    }

    /// <summary>
    /// 登録キーリスト情報
    /// 件名：カメラ一修画面
    /// 概　要：登録キーリスト情報を定義する。
    /// 作成日：2020/07/01
    /// </summary>
    public struct RegistKeyListInfo
    {
        /// <summary>
        /// 登録キー
        /// </summary>
        public string RegistKey;

        /// <summary>
        /// 製品番号
        /// </summary>
        public string ProductNo;

        /// <summary>
        /// 製品名
        /// </summary>
        public string Category;

        /// <summary>
        /// 状態
        /// </summary>
        public string State;

        /// <summary>
        /// 理由有無
        /// </summary>
        public int RegistrationExistence;

        /// <summary>
        /// 登録日
        /// </summary>
        public DateTime RegistrationDate;
    }
}
