/*
 * Holds one terminal's sequence number, MAC address and remarks as read-only WPF dependency
 * properties for display. The constructor sets the values once, through private setters that hold
 * the registration keys, so bindings can read them but outside code cannot assign them.
 */
using System.Windows;

namespace ASF900VersionUp.MapView
{
    /// <summary>
    /// 端末情報表示項目
    /// </summary>
    internal class MappingItemTerminalInfo : DependencyObject
    {
        private static readonly DependencyPropertyKey SeqPropertyKey = DependencyProperty.RegisterReadOnly(
            "seq", typeof(long), typeof(MappingItemTerminalInfo), new PropertyMetadata());
        private static readonly DependencyPropertyKey MacPropertyKey = DependencyProperty.RegisterReadOnly(
            "Mac", typeof(string), typeof(MappingItemTerminalInfo), new PropertyMetadata());
        private static readonly DependencyPropertyKey RemarksPropertyKey = DependencyProperty.RegisterReadOnly(
            "Remarks", typeof(string), typeof(MappingItemTerminalInfo), new PropertyMetadata());

        public long Seq
        {
            get { return (long)GetValue(SeqPropertyKey.DependencyProperty); }
            private set { SetValue(SeqPropertyKey, value); }
        }

        public string MacAddress
        {
            get { return (string)GetValue(MacPropertyKey.DependencyProperty); }
            private set { SetValue(MacPropertyKey, value); }
        }

        public string Remarks
        {
            get { return (string)GetValue(RemarksPropertyKey.DependencyProperty); }
            private set { SetValue(RemarksPropertyKey, value); }
        }

        /// <summary>
        /// The sequence number is stored as a long unchanged, and the two strings are stored as
        /// passed, null included, with no validation or formatting.
        /// </summary>
        public MappingItemTerminalInfo(long seq, string mac, string remarks)
        {
            Seq = seq;
            MacAddress = mac;
            Remarks = remarks;
        }
    }
}
