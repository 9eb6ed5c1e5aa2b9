/*
 * Holds one row of the camera settings screen as four read-only dependency properties, so WPF
 * bindings can read them but not write them: a three-digit number, an IP address, a MAC address
 * and a GUID. The constructor fills all four once. The layout matches the camera assignment item,
 * but this type registers its own keys under its own owner type.
 */
using System;
using System.Windows;

namespace CydeRio.MapView
{
    /// <summary>
    /// カメラ設定画面情報格納クラス
    /// </summary>
    class MappingItemCamSetting : DependencyObject
    {
        #region プロパティ定義

        /// <summary>プロパティ：No</summary>
        public string CamNo
        {
            // The stored value is already text: the constructor formats the short number with D3,
            // which pads to at least three digits. So 3 gives "003", 250 gives "250" and 1000
            // gives "1000".
            get { return (string)GetValue(CamNoPropertyKey.DependencyProperty); }
            private set { SetValue(CamNoPropertyKey, value); }
        }

        /// <summary>プロパティ：IPアドレス</summary>
        public string CamIPA
        {
            get { return (string)GetValue(CamIPAPropertyKey.DependencyProperty); }
            private set { SetValue(CamIPAPropertyKey, value); }
        }

        /// <summary>プロパティ：MACアドレス</summary>
        public string CamMAC
        {
            get { return (string)GetValue(CamMACPropertyKey.DependencyProperty); }
            // MAC and IP strings are stored exactly as passed; their format is not checked here.
            private set { SetValue(CamMACPropertyKey, value); }
        }

        /// <summary>プロパティ：Guid</summary>
        public string CamGUID
        {
            // Each key is a static readonly field, initialised when the type is first used and
            // before any constructor runs. That is why declaring the keys below the properties
            // works.
            get { return (string)GetValue(CamGUIDPropertyKey.DependencyProperty); }
            private set { SetValue(CamGUIDPropertyKey, value); }
        }

        /// <summary>プロパティキー：No</summary>
        private static readonly DependencyPropertyKey CamNoPropertyKey =
            DependencyProperty.RegisterReadOnly("CamNo", typeof(string), typeof(MappingItemCamSetting), new PropertyMetadata());

        /// <summary>プロパティキー：IPアドレス</summary>
        private static readonly DependencyPropertyKey CamIPAPropertyKey =
            DependencyProperty.RegisterReadOnly("CamIPA", typeof(string), typeof(MappingItemCamSetting), new PropertyMetadata());

        /// <summary>プロパティキー：MACアドレス</summary>
        private static readonly DependencyPropertyKey CamMACPropertyKey =
            DependencyProperty.RegisterReadOnly("CamMAC", typeof(string), typeof(MappingItemCamSetting), new PropertyMetadata());

        /// <summary>プロパティキー：Guid</summary>
        private static readonly DependencyPropertyKey CamGUIDPropertyKey =
            DependencyProperty.RegisterReadOnly("CamGUID", typeof(string), typeof(MappingItemCamSetting), new PropertyMetadata());

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="no">No</param>
        /// <param name="ipa">IPアドレス</param>
        /// <param name="mac">MACアドレス</param>
        /// <param name="guid">Guid</param>
        public MappingItemCamSetting(short no, string ipa, string mac, string guid)
        {
            // No
            CamNo = string.Format("{0:D3}", no);
            // IPアドレス
            CamIPA = ipa;
            //MACアドレス
            CamMAC = mac;
            // Guid
            CamGUID = guid;
        }
    }
}
