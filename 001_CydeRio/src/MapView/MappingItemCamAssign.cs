/*
 * Wraps one camera assignment row as four read-only dependency properties for a WPF list: a
 * number, an IP address, a MAC address and a GUID. The constructor sets the values once through
 * the private property keys, and after that they cannot be changed from outside. In the page code
 * each row is built from the CamIpa, Mac and Guid columns, with a counter that starts at 1.
 */
using System;
using System.Windows;

namespace CydeRio.MapView
{
    /// <summary>
    /// カメラ割り当て画面情報格納クラス
    /// </summary>
    class MappingItemCamAssign : DependencyObject
    {
        #region プロパティ定義

        /// <summary>プロパティ：No</summary>
        public string CamNo
        {
            // CamNo holds text, not a number: the constructor formats the short with D3. So 7
            // becomes "007", 42 becomes "042" and -5 becomes "-005", while 1234 stays "1234"
            // because D3 only pads to at least three digits.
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
            private set { SetValue(CamMACPropertyKey, value); }
        }

        /// <summary>プロパティ：Guid</summary>
        public string CamGUID
        {
            get { return (string)GetValue(CamGUIDPropertyKey.DependencyProperty); }
            // The GUID is kept as the string passed in; it is neither parsed nor validated here.
            private set { SetValue(CamGUIDPropertyKey, value); }
        }

        /// <summary>プロパティキー：No</summary>
        private static readonly DependencyPropertyKey CamNoPropertyKey =
            DependencyProperty.RegisterReadOnly("CamNo", typeof(string), typeof(MappingItemCamAssign), new PropertyMetadata());

        /// <summary>プロパティキー：IPアドレス</summary>
        private static readonly DependencyPropertyKey CamIPAPropertyKey =
            DependencyProperty.RegisterReadOnly("CamIPA", typeof(string), typeof(MappingItemCamAssign), new PropertyMetadata());

        /// <summary>プロパティキー：MACアドレス</summary>
        private static readonly DependencyPropertyKey CamMACPropertyKey =
            DependencyProperty.RegisterReadOnly("CamMAC", typeof(string), typeof(MappingItemCamAssign), new PropertyMetadata());

        /// <summary>プロパティキー：Guid</summary>
        private static readonly DependencyPropertyKey CamGUIDPropertyKey =
            DependencyProperty.RegisterReadOnly("CamGUID", typeof(string), typeof(MappingItemCamAssign), new PropertyMetadata());

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="no">No</param>
        /// <param name="ipa">IPアドレス</param>
        /// <param name="mac">MACアドレス</param>
        /// <param name="guid">Guid</param>
        public MappingItemCamAssign(short no, string ipa, string mac, string guid)
        {
            //No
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
