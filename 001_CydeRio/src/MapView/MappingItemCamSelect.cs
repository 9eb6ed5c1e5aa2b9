/*
 * Carries the IP address, MAC address and GUID of a camera-connected terminal chosen by
 * double-click, as three read-only dependency properties that a WPF view can bind to. The
 * constructor stores the strings as given, with no formatting or checks, and nothing outside the
 * class can change them afterwards.
 */
using System;
using System.Windows;

namespace CydeRio.MapView
{
    /// <summary>
    /// カメラ接続端末ダブルクリック画面情報格納クラス
    /// </summary>
    class MappingItemCamSelect : DependencyObject
    {
        #region プロパティ定義

        /// <summary>プロパティ：IPアドレス</summary>
        public string CamIPA
        {
            // Reads through the public DependencyProperty exposed by the key. The cast to string
            // gives null if the constructor was passed null.
            get { return (string)GetValue(CamIPAPropertyKey.DependencyProperty); }
            private set { SetValue(CamIPAPropertyKey, value); }
        }

        /// <summary>プロパティ：MACアドレス</summary>
        public string CamMAC
        {
            get { return (string)GetValue(CamMACPropertyKey.DependencyProperty); }
            // Unlike the assignment and setting items, this item has no number; it keeps only the
            // three identifying fields.
            private set { SetValue(CamMACPropertyKey, value); }
        }

        /// <summary>プロパティ：Guid</summary>
        public string CamGUID
        {
            get { return (string)GetValue(CamGUIDPropertyKey.DependencyProperty); }
            private set { SetValue(CamGUIDPropertyKey, value); }
        }

        /// <summary>プロパティキー：IPアドレス</summary>
        private static readonly DependencyPropertyKey CamIPAPropertyKey =
            DependencyProperty.RegisterReadOnly("CamIPA", typeof(string), typeof(MappingItemCamSelect), new PropertyMetadata());

        /// <summary>プロパティキー：MACアドレス</summary>
        private static readonly DependencyPropertyKey CamMACPropertyKey =
            DependencyProperty.RegisterReadOnly("CamMAC", typeof(string), typeof(MappingItemCamSelect), new PropertyMetadata());

        /// <summary>プロパティキー：Guid</summary>
        private static readonly DependencyPropertyKey CamGUIDPropertyKey =
            DependencyProperty.RegisterReadOnly("CamGUID", typeof(string), typeof(MappingItemCamSelect), new PropertyMetadata());

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ipa">IPアドレス</param>
        /// <param name="mac">MACアドレス</param>
        /// <param name="guid">Guid</param>
        public MappingItemCamSelect(string ipa, string mac, string guid)
        {
            // IPアドレス
            CamIPA = ipa;
            //MACアドレス
            CamMAC = mac;
            // Guid
            CamGUID = guid;
        }
    }
}
