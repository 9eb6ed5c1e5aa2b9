using System;

namespace CydeRio.Utilities.KMSUnit
{
    /// <summary>
    /// 登録鍵情報取得データ構造体定義
    /// </summary>
    public struct RegistKeyInfoMain
    {
        /// <summary>
        /// 登録鍵情報。以下の構造体はすべて値型なので、コピーは別々に扱われ、代入後の変更は元に反映されない。
        /// </summary>
        public string           RegistKey;              // 登録鍵情報
        public string           RegistrationNo;         // 登録番号
        public string           ProductNo;              // プロダクト番号
        public Int32           Category;               // カテゴリ
        public Int32           SoftCategory;           // ソフトカテゴリ
        public Int32           Destinations;           // 仕向け先コード
        /// <summary>
        /// 既定値は DateTime.MinValue であり、未取得と実際の日付は呼び出し側で区別する必要がある。
        /// </summary>
        public DateTime         RegistrationDate;       // 登録日付
        public Int32           RegistrationExistence;  // 有効期限有無
    }

    /// <summary>
    /// オプション登録鍵情報取得データ構造体定義
    /// </summary>
    public struct RegistKeyInfoOption
    {
        public string       RegistKey;              // 登録鍵情報
        public string       RegistrationNo;         // 登録番号
        public string       ProductNo;              // プロダクト番号
        public Int32       Category;               // カテゴリ
        public Int32       Function;               // 機能
        public DateTime     RegistrationDate;       // 登録日付
        public Int32       RegistrationExistence;  // 有効期限有無
    }

    /// <summary>
    /// 登録鍵情報取得リストデータ構造体定義
    /// </summary>
    public struct RegistKeyListInfo
    {
        public string   RegistKey;              // 登録鍵情報
        public string   ProductNo;              // プロダクト番号
        /// <summary>
        /// メイン情報と異なり、ここでは Category が文字列で保持される。
        /// </summary>
        public string   Category;               // カテゴリ
        public string   State;                  // 状態
        public Int32   RegistrationExistence;  // 本登録有効期限有無
        public DateTime RegistrationDate;       // 本登録登録日付
    }

    /// <summary>
    /// インストールデータ構造体定義
    /// </summary>
    public struct InstallationInfo
    {
        /// <summary>
        /// 版数は数値ではなく文字列で保持されるため、比較する場合は呼び出し側で解釈する必要がある。
        /// </summary>
        public string   EncryptedVersion;       // 暗号化版数
        public string   ProductCategory;        // 製品カテゴリ
        public string   ModelCode;              // 型式コード
        public Int32   DestinationsCode;       // 仕向け先コード
    }
    
}
