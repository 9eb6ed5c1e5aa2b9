/*
 * Wraps one camera's settings as read-only WPF dependency properties for a map view to bind to.
 * Each value is written once, by the constructor, through a private setter that uses the
 * registration key, so outside code can read and bind the values but cannot assign them.
 */
using System.Windows;

namespace ASF900VersionUp.MapView
{
    /// <summary>
    /// カメラ設定表示項目
    /// </summary>
    internal class MappingItemCamSetting : DependencyObject
    {
        /// <summary>
        /// RegisterReadOnly returns a key rather than a property; only code holding the key can
        /// call SetValue, while GetValue and bindings use the public DependencyProperty that the
        /// key exposes.
        /// </summary>
        private static readonly DependencyPropertyKey CamNoPropertyKey = DependencyProperty.RegisterReadOnly(
            "CamNo", typeof(string), typeof(MappingItemCamSetting), new PropertyMetadata());
        private static readonly DependencyPropertyKey CamIpaPropertyKey = DependencyProperty.RegisterReadOnly(
            "CamIpa", typeof(string), typeof(MappingItemCamSetting), new PropertyMetadata());
        private static readonly DependencyPropertyKey CamMacPropertyKey = DependencyProperty.RegisterReadOnly(
            "CamMac", typeof(string), typeof(MappingItemCamSetting), new PropertyMetadata());
        private static readonly DependencyPropertyKey CamGuidPropertyKey = DependencyProperty.RegisterReadOnly(
            "CamGuid", typeof(string), typeof(MappingItemCamSetting), new PropertyMetadata());
        private static readonly DependencyPropertyKey CamStatusPropertyKey = DependencyProperty.RegisterReadOnly(
            "CamStatus", typeof(string), typeof(MappingItemCamSetting), new PropertyMetadata());

        public string CamNo
        {
            get { return (string)GetValue(CamNoPropertyKey.DependencyProperty); }
            private set { SetValue(CamNoPropertyKey, value); }
        }

        public string CamIpa
        {
            get { return (string)GetValue(CamIpaPropertyKey.DependencyProperty); }
            private set { SetValue(CamIpaPropertyKey, value); }
        }

        public string CamMac
        {
            get { return (string)GetValue(CamMacPropertyKey.DependencyProperty); }
            private set { SetValue(CamMacPropertyKey, value); }
        }

        public string CamGuid
        {
            get { return (string)GetValue(CamGuidPropertyKey.DependencyProperty); }
            private set { SetValue(CamGuidPropertyKey, value); }
        }

        public string CamStatus
        {
            get { return (string)GetValue(CamStatusPropertyKey.DependencyProperty); }
            private set { SetValue(CamStatusPropertyKey, value); }
        }

        public MappingItemCamSetting(short no, string ipa, string mac, string guid, string status)
        {
            // The "D3" format pads the short to at least three digits: 7 gives "007", 1234 stays
            // "1234", and -5 gives "-005".
            CamNo = string.Format("{0:D3}", no);
            // The other four strings are stored as passed, null included, with no check or
            // formatting.
            CamIpa = ipa;
            CamMac = mac;
            CamGuid = guid;
            CamStatus = status;
        }
    }
}
