/*
 * Holds two IP address strings for a settings confirmation screen, the current one and the entered
 * one, as read-only dependency properties that WPF bindings can read. The constructor sets both
 * once, and code outside the class cannot change them afterwards.
 */
using System.Windows;

namespace CydeRio.MapView
{
    ///<summary>設定情報確認画面情報格納クラス</summary>
    class MappingItemBrokerConfirm : DependencyObject
    {
        #region プロパティ定義

        /// <summary>プロパティ：現行IPアドレス</summary>
        public string CurrentIp
        {
            get { return (string)GetValue(CurrentIpPropertyKey.DependencyProperty); }
            // The setter writes through the private key, not the public DependencyProperty. Only
            // code holding a key from RegisterReadOnly may write the value, so outside callers and
            // two-way bindings cannot.
            private set { SetValue(CurrentIpPropertyKey, value); }
        }

        /// <summary>プロパティ：入力IPアドレス</summary>
        public string InputIp
        {
            get { return (string)GetValue(InputIpPropertyKey.DependencyProperty); }
            private set { SetValue(InputIpPropertyKey, value); }
        }

        /// <summary>プロパティキー：現行IPアドレス</summary>
        private static readonly DependencyPropertyKey CurrentIpPropertyKey =
            DependencyProperty.RegisterReadOnly("CurrentIp", typeof(string), typeof(MappingItemBrokerConfirm), new PropertyMetadata());

        /// <summary>プロパティキー：入力IPアドレス</summary>
        private static readonly DependencyPropertyKey InputIpPropertyKey =
            DependencyProperty.RegisterReadOnly("InputIp", typeof(string), typeof(MappingItemBrokerConfirm), new PropertyMetadata());

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cdata">現行IP</param>
        /// <param name="idata">入力IP</param>
        public MappingItemBrokerConfirm(string cdata, string idata)
        {
            // 現行IP
            CurrentIp = cdata;
            //入力IP
            InputIp = idata;
        }
    }
}
