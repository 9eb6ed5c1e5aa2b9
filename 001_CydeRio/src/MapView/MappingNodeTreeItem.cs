/*
 * Builds one entry for a node tree in the map view as a read-only dependency-property record. The
 * kind number passed to the constructor chooses an icon image and, for some kinds, a context menu
 * text. The constructor stores kind, address and alive id, then switches on kind. Each case loads
 * a BitmapImage from an application pack URI and may copy a string from the generated Resources
 * class. Every setter is private and only the constructor calls them, so an item never changes
 * after it is created.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows;
using CydeRio.Properties;

namespace CydeRio.MapView
{
    /// <summary>
    /// Each property uses the same pattern: a private RegisterReadOnly key, a getter through
    /// key.DependencyProperty, and a private setter through the key.
    /// </summary>
    class MappingNodeTreeItem : DependencyObject
    {
        /// <summary>
        /// NodeKind is stored before the switch, so it keeps the caller's value even when no case
        /// matches it.
        /// </summary>
        private static readonly DependencyPropertyKey NodeKindPropertyKey = DependencyProperty.RegisterReadOnly("NodeKind", typeof(int), typeof(MappingNodeTreeItem), new PropertyMetadata());
        public int NodeKind
        {
            get
            {
                return (int)GetValue(MappingNodeTreeItem.NodeKindPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingNodeTreeItem.NodeKindPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey NodeAliveIdPropertyKey = DependencyProperty.RegisterReadOnly("NodeAliveId", typeof(string), typeof(MappingNodeTreeItem), new PropertyMetadata());
        public string NodeAliveId
        {
            get
            {
                return (string)GetValue(MappingNodeTreeItem.NodeAliveIdPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingNodeTreeItem.NodeAliveIdPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey NodeIPAPropertyKey = DependencyProperty.RegisterReadOnly("NodeIPA", typeof(string), typeof(MappingNodeTreeItem), new PropertyMetadata());
        public string NodeIPA
        {
            get
            {
                return (string)GetValue(MappingNodeTreeItem.NodeIPAPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingNodeTreeItem.NodeIPAPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey NodePortPropertyKey = DependencyProperty.RegisterReadOnly("NodePort", typeof(string), typeof(MappingNodeTreeItem), new PropertyMetadata());
        public string NodePort
        {
            get
            {
                return (string)GetValue(MappingNodeTreeItem.NodePortPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingNodeTreeItem.NodePortPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey NodeTypePropertyKey = DependencyProperty.RegisterReadOnly("NodeType", typeof(string), typeof(MappingNodeTreeItem), new PropertyMetadata());
        public string NodeType
        {
            get
            {
                return (string)GetValue(MappingNodeTreeItem.NodeTypePropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingNodeTreeItem.NodeTypePropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey NodeNoPropertyKey = DependencyProperty.RegisterReadOnly("NodeNo", typeof(string), typeof(MappingNodeTreeItem), new PropertyMetadata());
        public string NodeNo
        {
            get
            {
                return (string)GetValue(MappingNodeTreeItem.NodeNoPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingNodeTreeItem.NodeNoPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey NodeRedunPropertyKey = DependencyProperty.RegisterReadOnly("NodeRedundancy", typeof(string), typeof(MappingNodeTreeItem), new PropertyMetadata());
        public string NodeRedundancy
        {
            get
            {
                return (string)GetValue(MappingNodeTreeItem.NodeRedunPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingNodeTreeItem.NodeRedunPropertyKey, value);
            }
        }

        /// <summary>
        /// Explicit null default, which is what Icon reads as when the kind matches none of the
        /// switch cases.
        /// </summary>
        private static readonly DependencyPropertyKey IconPropertyKey = DependencyProperty.RegisterReadOnly("Icon", typeof(System.Windows.Media.ImageSource), typeof(MappingNodeTreeItem), new PropertyMetadata(null));
        public System.Windows.Media.ImageSource Icon
        {
            get
            {
                return (System.Windows.Media.ImageSource)GetValue(MappingNodeTreeItem.IconPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingNodeTreeItem.IconPropertyKey, value);
            }
        }

        /// <summary>
        /// Holds text typed as string, not a menu object. This class is a DependencyObject rather
        /// than a FrameworkElement, so registering the name "ContextMenu" here does not collide
        /// with WPF's own ContextMenu property.
        /// </summary>
        private static readonly DependencyPropertyKey ContextMenuPropertyKey = DependencyProperty.RegisterReadOnly("ContextMenu", typeof(string), typeof(MappingNodeTreeItem), new PropertyMetadata());
        public string ContextMenu
        {
            get
            {
                return (string)GetValue(MappingNodeTreeItem.ContextMenuPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingNodeTreeItem.ContextMenuPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey NodeMacPropertyKey = DependencyProperty.RegisterReadOnly("NodeMac", typeof(string), typeof(MappingNodeTreeItem), new PropertyMetadata());
        public string NodeMac
        {
            get
            {
                return (string)GetValue(MappingNodeTreeItem.NodeMacPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingNodeTreeItem.NodeMacPropertyKey, value);
            }
        }

        /// <summary>
        /// Parameter order is kind, ipa, aliveid, mac, but the body assigns aliveid before ipa.
        /// Both are strings, so a call that swaps them compiles and stores each value in the
        /// other's property.
        /// </summary>
        public MappingNodeTreeItem(int kind, string ipa, string aliveid, string mac)
        {
            NodeKind = kind;
            NodeAliveId = aliveid;
            NodeIPA = ipa;

            // Worked cases: kind 0 or 1 gets its own icon plus a resource string, and kind 2 gets
            // an icon while ContextMenu stays null. Kinds 3 and 4 share terminal.png, but only 3
            // gets a menu string. A value such as 5 or -1 matches no case, so Icon and ContextMenu
            // both stay null.
            switch (kind)
            {
                case 0:     // Broker
                    // Each case builds a new BitmapImage, so items of the same kind each hold
                    // their own image object rather than sharing one.
                    Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,/Images/icon_broker.png"));
                    // The text comes through the generated Resources class, so the string returned
                    // follows that class's culture setting.
                    ContextMenu = Resources.cmsg1001;
                    break;
                case 1:
                    Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,/Images/icon_fm.png"));
                    ContextMenu = Resources.cmsg1002;
                    break;
                case 2:
                    Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,/Images/t_camera_01.png"));

                    break;
                case 3:     // DATA Terminal
                    Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,/Images/terminal.png"));
                    ContextMenu = Resources.cmsg1003;
                    break;
                case 4:
                    // Same image as case 3. Kinds 3 and 4 differ only in whether ContextMenu gets
                    // a value.
                    Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,/Images/terminal.png"));
                    break;
            }
        }
    }

}
