/*
 * Describes one notification destination for a map view as read-only WPF dependency properties: a
 * numeric identifier plus host, port and other text fields. The constructor fills the identifier,
 * host and port through private setters that use the registration keys. NoticeKind, MethodId and
 * NoticeDest are not assigned there.
 */
using System.Windows;

namespace ASF900VersionUp.MapView
{
    /// <summary>
    /// 通知先表示項目
    /// </summary>
    internal class MappingItemNotificationDst : DependencyObject
    {
        /// <summary>
        /// DestinationId is registered as long with no default given, so WPF uses 0 as its default,
        /// and the getter's cast unboxes the stored long directly.
        /// </summary>
        private static readonly DependencyPropertyKey DestinationIdPropertyKey = DependencyProperty.RegisterReadOnly(
            "DestinationId", typeof(long), typeof(MappingItemNotificationDst), new PropertyMetadata());
        private static readonly DependencyPropertyKey NoticeKindPropertyKey = DependencyProperty.RegisterReadOnly(
            "NoticeKind", typeof(string), typeof(MappingItemNotificationDst), new PropertyMetadata());
        private static readonly DependencyPropertyKey MethodIdPropertyKey = DependencyProperty.RegisterReadOnly(
            "MethodId", typeof(string), typeof(MappingItemNotificationDst), new PropertyMetadata());
        private static readonly DependencyPropertyKey HostPropertyKey = DependencyProperty.RegisterReadOnly(
            "Host", typeof(string), typeof(MappingItemNotificationDst), new PropertyMetadata());
        private static readonly DependencyPropertyKey PortPropertyKey = DependencyProperty.RegisterReadOnly(
            "Port", typeof(string), typeof(MappingItemNotificationDst), new PropertyMetadata());
        private static readonly DependencyPropertyKey NoticeDestPropertyKey = DependencyProperty.RegisterReadOnly(
            "NoticeDest", typeof(string), typeof(MappingItemNotificationDst), new PropertyMetadata());

        /// <summary>
        /// Only long values reach SetValue here, through the private setter, which matches the
        /// registered type; the property system checks a value's type against that registration.
        /// </summary>
        public long DestinationId
        {
            get { return (long)GetValue(DestinationIdPropertyKey.DependencyProperty); }
            private set { SetValue(DestinationIdPropertyKey, value); }
        }

        public string NoticeKind
        {
            get { return (string)GetValue(NoticeKindPropertyKey.DependencyProperty); }
            private set { SetValue(NoticeKindPropertyKey, value); }
        }

        public string MethodId
        {
            get { return (string)GetValue(MethodIdPropertyKey.DependencyProperty); }
            private set { SetValue(MethodIdPropertyKey, value); }
        }

        public string Host
        {
            get { return (string)GetValue(HostPropertyKey.DependencyProperty); }
            private set { SetValue(HostPropertyKey, value); }
        }

        public string Port
        {
            get { return (string)GetValue(PortPropertyKey.DependencyProperty); }
            private set { SetValue(PortPropertyKey, value); }
        }

        public string NoticeDest
        {
            get { return (string)GetValue(NoticeDestPropertyKey.DependencyProperty); }
            private set { SetValue(NoticeDestPropertyKey, value); }
        }

        /// <summary>
        /// The port arrives as a string and is kept as text rather than parsed, so any value, empty
        /// included, is accepted.
        /// </summary>
        public MappingItemNotificationDst(long id, string host, string port)
        {
            DestinationId = id;
            Host = host;
            Port = port;
        }
    }
}
