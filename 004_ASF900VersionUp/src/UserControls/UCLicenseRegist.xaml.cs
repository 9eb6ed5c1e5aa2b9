using System.Windows;
using System.Windows.Controls;

namespace ASF900VersionUp.UserControls
{
    /// <summary>
    /// 登録キー入力と追加・変更・削除ボタン（ライセンス画面）
    /// </summary>
    public partial class UCLicenseRegist : UserControl
    {
        //ボタンを押した時に発行するイベント
        public static readonly RoutedEvent LicenseAddEvent = EventManager.RegisterRoutedEvent(
            "LicenseAdd", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCLicenseRegist));
        /// <summary>
        /// Bubbling lets a parent window handle add, change and delete through these events without
        /// holding a reference to the buttons.
        /// </summary>
        public static readonly RoutedEvent LicenseModEvent = EventManager.RegisterRoutedEvent(
            "LicenseMod", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCLicenseRegist));
        public static readonly RoutedEvent LicenseDelEvent = EventManager.RegisterRoutedEvent(
            "LicenseDel", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCLicenseRegist));

        public event RoutedEventHandler LicenseAdd
        {
            add { AddHandler(LicenseAddEvent, value); }
            remove { RemoveHandler(LicenseAddEvent, value); }
        }

        public event RoutedEventHandler LicenseMod
        {
            add { AddHandler(LicenseModEvent, value); }
            remove { RemoveHandler(LicenseModEvent, value); }
        }

        public event RoutedEventHandler LicenseDel
        {
            add { AddHandler(LicenseDelEvent, value); }
            remove { RemoveHandler(LicenseDelEvent, value); }
        }

        public UCLicenseRegist()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 4つの枠がすべて4文字になったら追加ボタンを有効にする
        /// </summary>
        private void txt_Changed(object sender, TextChangedEventArgs e)
        {
            // Every box must hold exactly four characters; an empty box or any other length keeps
            // the add button disabled. The change and delete buttons are not touched here.
            btnLicenseAdd.IsEnabled = txtRegistrationKey1.Text.Length == 4 && txtRegistrationKey2.Text.Length == 4
                                   && txtRegistrationKey3.Text.Length == 4 && txtRegistrationKey4.Text.Length == 4;
        }

        private void btnLicenseAdd_Click(object sender, RoutedEventArgs e)
        {
            // The event carries no key text, so handlers read the four text boxes themselves.
            RaiseEvent(new RoutedEventArgs(LicenseAddEvent));
        }

        private void btnLicenseMod_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(LicenseModEvent));
        }

        private void btnLicenseDel_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(LicenseDelEvent));
        }
    }
}
