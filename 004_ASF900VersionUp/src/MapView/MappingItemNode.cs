/*
 * Holds one network node's details as read-only WPF dependency properties, all typed as strings,
 * for display in a map view. The constructor takes every value already formatted as text,
 * including port and number. It writes each value through a private setter that uses the matching
 * registration key, so outside code can read and bind the values but never change them.
 */
using System.Windows;

namespace ASF900VersionUp.MapView
{
    /// <summary>
    /// ノード表示項目
    /// </summary>
    internal class MappingItemNode : DependencyObject
    {
        /// <summary>
        /// The dependency property system records the name string given to RegisterReadOnly, not
        /// the key field's own name, so the key field for NodeRedundancy can be named differently
        /// from the property.
        /// </summary>
        private static readonly DependencyPropertyKey NodeAliveIdPropertyKey = DependencyProperty.RegisterReadOnly(
            "NodeAliveId", typeof(string), typeof(MappingItemNode), new PropertyMetadata());
        private static readonly DependencyPropertyKey NodeIPAPropertyKey = DependencyProperty.RegisterReadOnly(
            "NodeIPA", typeof(string), typeof(MappingItemNode), new PropertyMetadata());
        private static readonly DependencyPropertyKey NodePortPropertyKey = DependencyProperty.RegisterReadOnly(
            "NodePort", typeof(string), typeof(MappingItemNode), new PropertyMetadata());
        private static readonly DependencyPropertyKey NodeTypePropertyKey = DependencyProperty.RegisterReadOnly(
            "NodeType", typeof(string), typeof(MappingItemNode), new PropertyMetadata());
        private static readonly DependencyPropertyKey NodeNoPropertyKey = DependencyProperty.RegisterReadOnly(
            "NodeNo", typeof(string), typeof(MappingItemNode), new PropertyMetadata());
        private static readonly DependencyPropertyKey NodeRedunPropertyKey = DependencyProperty.RegisterReadOnly(
            "NodeRedundancy", typeof(string), typeof(MappingItemNode), new PropertyMetadata());
        private static readonly DependencyPropertyKey NodeMacPropertyKey = DependencyProperty.RegisterReadOnly(
            "NodeMac", typeof(string), typeof(MappingItemNode), new PropertyMetadata());

        /// <summary>
        /// Every getter reads through the key's public DependencyProperty and casts to string; the
        /// cast holds because each property is registered with typeof(string) and its private
        /// setter accepts only strings.
        /// </summary>
        public string NodeAliveId
        {
            get { return (string)GetValue(NodeAliveIdPropertyKey.DependencyProperty); }
            private set { SetValue(NodeAliveIdPropertyKey, value); }
        }

        public string NodeIPA
        {
            get { return (string)GetValue(NodeIPAPropertyKey.DependencyProperty); }
            private set { SetValue(NodeIPAPropertyKey, value); }
        }

        public string NodePort
        {
            get { return (string)GetValue(NodePortPropertyKey.DependencyProperty); }
            private set { SetValue(NodePortPropertyKey, value); }
        }

        public string NodeType
        {
            get { return (string)GetValue(NodeTypePropertyKey.DependencyProperty); }
            private set { SetValue(NodeTypePropertyKey, value); }
        }

        public string NodeNo
        {
            get { return (string)GetValue(NodeNoPropertyKey.DependencyProperty); }
            private set { SetValue(NodeNoPropertyKey, value); }
        }

        public string NodeRedundancy
        {
            get { return (string)GetValue(NodeRedunPropertyKey.DependencyProperty); }
            private set { SetValue(NodeRedunPropertyKey, value); }
        }

        public string NodeMac
        {
            get { return (string)GetValue(NodeMacPropertyKey.DependencyProperty); }
            private set { SetValue(NodeMacPropertyKey, value); }
        }

        /// <summary>
        /// Arguments are stored as given, with no parsing or validation, so an empty or null value
        /// shows up unchanged.
        /// </summary>
        public MappingItemNode(string aliveid, string ipa, string port, string nodetype, string nodeno, string mac)
        {
            NodeAliveId = aliveid;
            NodeIPA = ipa;
            NodePort = port;
            NodeType = nodetype;
            NodeNo = nodeno;
            NodeMac = mac;
        }
    }
}
