/*
 * Defines four WPF data records whose values all live in the dependency property system, so
 * bindings can read them. MappingItemNode, MappingItemTerminalInfo and MappingItemTerminalInfo3
 * expose only read-only properties. Each property registers a private key with RegisterReadOnly,
 * reads through the key's DependencyProperty, and writes through the key from a private setter.
 * The constructor is therefore the only place that fills the values, and they stay fixed
 * afterwards. MappingItemTerminalInfo2 adds one ordinary read-write flag, selState, that outside
 * code and bindings can change at any time.
 */
using System.Windows;

namespace CydeRio.MapView
{
    /// <summary>
    /// Node record holding seven strings, all supplied at construction. Because DependencyObject is
    /// bound to the thread that created it, GetValue and SetValue on these properties throw
    /// InvalidOperationException when called from any other thread.
    /// </summary>
    class MappingItemNode : DependencyObject
    {
        /// <summary>
        /// Keeping the key private is what makes NodeSeq read-only. Only this class holds the key
        /// that SetValue needs, while readers only need the public DependencyProperty the key
        /// wraps. The empty PropertyMetadata leaves the default at null until the constructor
        /// assigns a value.
        /// </summary>
        private static readonly DependencyPropertyKey NodeSeqPropertyKey = DependencyProperty.RegisterReadOnly("NodeSeq", typeof(string), typeof(MappingItemNode), new PropertyMetadata());
        public string NodeSeq
        {
            get
            {
                // The cast cannot fail, because the private setter only accepts a string, and a
                // stored null casts to null.
                return (string)GetValue(MappingItemNode.NodeSeqPropertyKey.DependencyProperty);
            }
            // Only the constructor calls this setter, so NodeSeq keeps its first value for the
            // object's whole life.
            private set
            {
                // SetValue has to receive the key itself. Passing the public DependencyProperty of
                // a read-only property throws InvalidOperationException, even from inside the
                // owning class.
                SetValue(MappingItemNode.NodeSeqPropertyKey, value);
            }
        }

        /// <summary>
        /// Same read-only pattern as NodeSeq. The registered name matches the CLR property, and a
        /// second registration of the same name on this owner type would throw when the type
        /// initializes.
        /// </summary>
        private static readonly DependencyPropertyKey NodeAliveIdPropertyKey = DependencyProperty.RegisterReadOnly("NodeAliveId", typeof(string), typeof(MappingItemNode), new PropertyMetadata());
        public string NodeAliveId
        {
            get
            {
                return (string)GetValue(MappingItemNode.NodeAliveIdPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemNode.NodeAliveIdPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey NodeIPAPropertyKey = DependencyProperty.RegisterReadOnly("NodeIPA", typeof(string), typeof(MappingItemNode), new PropertyMetadata());
        public string NodeIPA
        {
            get
            {
                return (string)GetValue(MappingItemNode.NodeIPAPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemNode.NodeIPAPropertyKey, value);
            }
        }

        /// <summary>
        /// Port is kept as a string rather than a number, so no parsing or range check happens
        /// here; any text the caller passes is stored as is.
        /// </summary>
        private static readonly DependencyPropertyKey NodePortPropertyKey = DependencyProperty.RegisterReadOnly("NodePort", typeof(string), typeof(MappingItemNode), new PropertyMetadata());
        public string NodePort
        {
            get
            {
                return (string)GetValue(MappingItemNode.NodePortPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemNode.NodePortPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey NodeTypePropertyKey = DependencyProperty.RegisterReadOnly("NodeType", typeof(string), typeof(MappingItemNode), new PropertyMetadata());
        public string NodeType
        {
            get
            {
                return (string)GetValue(MappingItemNode.NodeTypePropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemNode.NodeTypePropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey NodeNoPropertyKey = DependencyProperty.RegisterReadOnly("NodeNo", typeof(string), typeof(MappingItemNode), new PropertyMetadata());
        public string NodeNo
        {
            get
            {
                return (string)GetValue(MappingItemNode.NodeNoPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemNode.NodeNoPropertyKey, value);
            }
        }

        /// <summary>
        /// The field name is shortened, but the registered string is the full CLR property name
        /// NodeRedundancy. Renaming the field has no run-time effect, whereas changing the string
        /// changes the name the property system knows it by.
        /// </summary>
        private static readonly DependencyPropertyKey NodeRedunPropertyKey = DependencyProperty.RegisterReadOnly("NodeRedundancy", typeof(string), typeof(MappingItemNode), new PropertyMetadata());
        public string NodeRedundancy
        {
            get
            {
                return (string)GetValue(MappingItemNode.NodeRedunPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemNode.NodeRedunPropertyKey, value);
            }
        }

        /// <summary>
        /// Assigns all seven properties in parameter order. Every parameter is a string, so a call
        /// with two arguments swapped (for example ipa and port) still compiles and silently stores
        /// them in the wrong properties. Null arguments are stored as null without complaint.
        /// </summary>
        public MappingItemNode(string seq, string aliveid, string ipa, string port, string nodetype, string nodeno, string redun)
        {
            NodeSeq = seq;
            NodeAliveId = aliveid;
            NodeIPA = ipa;
            NodePort = port;
            NodeType = nodetype;
            NodeNo = nodeno;
            NodeRedundancy = redun;
        }
    }

    /// <summary>
    /// Terminal record with a numeric termNo and five strings, built with the same read-only
    /// pattern as MappingItemNode. Of the three terminal classes, only this one carries termMac.
    /// </summary>
    class MappingItemTerminalInfo: DependencyObject
    {
        /// <summary>
        /// Registered as long, so the getter's unboxing cast only works on a boxed long. The
        /// private setter takes a long, so nothing else can be stored under this key. An int boxed
        /// here by other means would make the cast throw.
        /// </summary>
        private static readonly DependencyPropertyKey termNoPropertyKey = DependencyProperty.RegisterReadOnly("termNo", typeof(long), typeof(MappingItemTerminalInfo), new PropertyMetadata());
        public long termNo
        {
            get
            {
                return (long)GetValue(MappingItemTerminalInfo.termNoPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo.termNoPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey termTypePropertyKey = DependencyProperty.RegisterReadOnly("termType", typeof(string), typeof(MappingItemTerminalInfo), new PropertyMetadata());
        public string termType
        {
            get
            {
                return (string)GetValue(MappingItemTerminalInfo.termTypePropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo.termTypePropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey termIpaPropertyKey = DependencyProperty.RegisterReadOnly("termIpa", typeof(string), typeof(MappingItemTerminalInfo), new PropertyMetadata());
        public string termIpa
        {
            get
            {
                return (string)GetValue(MappingItemTerminalInfo.termIpaPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo.termIpaPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey termPortPropertyKey = DependencyProperty.RegisterReadOnly("termPort", typeof(string), typeof(MappingItemTerminalInfo), new PropertyMetadata());
        public string termPort
        {
            get
            {
                return (string)GetValue(MappingItemTerminalInfo.termPortPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo.termPortPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey termMacPropertyKey = DependencyProperty.RegisterReadOnly("termMac", typeof(string), typeof(MappingItemTerminalInfo), new PropertyMetadata());
        /// <summary>
        /// Extra MAC field that MappingItemTerminalInfo2 and MappingItemTerminalInfo3 lack.
        /// </summary>
        public string termMac
        {
            get
            {
                return (string)GetValue(MappingItemTerminalInfo.termMacPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo.termMacPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey termRemarksPropertyKey = DependencyProperty.RegisterReadOnly("termRemarks", typeof(string), typeof(MappingItemTerminalInfo), new PropertyMetadata());
        public string termRemarks
        {
            get
            {
                return (string)GetValue(MappingItemTerminalInfo.termRemarksPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo.termRemarksPropertyKey, value);
            }
        }

        /// <summary>
        /// Sets each of the six values exactly once. Because termNo is typed long, a caller holding
        /// text must convert it first; for example "12" becomes 12L before the call. The other five
        /// are stored as given, including null or empty strings.
        /// </summary>
        public MappingItemTerminalInfo(long no, string type, string ipa, string port, string mac, string remarks)
        {
            termNo = no;
            termType = type;
            termIpa = ipa;
            termPort = port;
            termMac = mac;
            termRemarks = remarks;
        }
    }

    /// <summary>
    /// Same terminal fields as MappingItemTerminalInfo minus the MAC, plus a writable selState
    /// flag.
    /// </summary>
    class MappingItemTerminalInfo2 : DependencyObject
    {
        /// <summary>
        /// Unlike every other value in this file, selState has a public setter over an ordinary
        /// DependencyProperty. It can therefore change after construction, including through a
        /// two-way binding, and the property system notifies bindings of each change.
        /// </summary>
        public bool selState
        {
            get { return (bool)GetValue(selStateProperty); }
            set { SetValue(selStateProperty, value); }
        }
        /// <summary>
        /// Public and registered with Register rather than RegisterReadOnly, so outside code can
        /// call SetValue with it directly.
        /// </summary>
        public static readonly DependencyProperty selStateProperty = DependencyProperty.Register("selState", typeof(bool), typeof(MappingItemTerminalInfo2), new PropertyMetadata());

        /// <summary>
        /// Registering "termNo" again does not collide with MappingItemTerminalInfo, because
        /// registered names only need to be unique per owner type and the owner here is
        /// MappingItemTerminalInfo2.
        /// </summary>
        private static readonly DependencyPropertyKey termNoPropertyKey = DependencyProperty.RegisterReadOnly("termNo", typeof(long), typeof(MappingItemTerminalInfo2), new PropertyMetadata());
        public long termNo
        {
            get
            {
                return (long)GetValue(MappingItemTerminalInfo2.termNoPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo2.termNoPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey termTypePropertyKey = DependencyProperty.RegisterReadOnly("termType", typeof(string), typeof(MappingItemTerminalInfo2), new PropertyMetadata());
        public string termType
        {
            get
            {
                return (string)GetValue(MappingItemTerminalInfo2.termTypePropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo2.termTypePropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey termIpaPropertyKey = DependencyProperty.RegisterReadOnly("termIpa", typeof(string), typeof(MappingItemTerminalInfo2), new PropertyMetadata());
        public string termIpa
        {
            get
            {
                return (string)GetValue(MappingItemTerminalInfo2.termIpaPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo2.termIpaPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey termPortPropertyKey = DependencyProperty.RegisterReadOnly("termPort", typeof(string), typeof(MappingItemTerminalInfo2), new PropertyMetadata());
        public string termPort
        {
            get
            {
                return (string)GetValue(MappingItemTerminalInfo2.termPortPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo2.termPortPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey termRemarksPropertyKey = DependencyProperty.RegisterReadOnly("termRemarks", typeof(string), typeof(MappingItemTerminalInfo2), new PropertyMetadata());
        public string termRemarks
        {
            get
            {
                return (string)GetValue(MappingItemTerminalInfo2.termRemarksPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo2.termRemarksPropertyKey, value);
            }
        }

        /// <summary>
        /// The parameter named selState hides the property of the same name, so this.selState is
        /// required. Without the qualifier, the line would assign the parameter to itself and leave
        /// the flag at its default.
        /// </summary>
        public MappingItemTerminalInfo2(bool selState, long no, string type, string ipa, string port, string remarks)
        {
            this.selState = selState;
            termNo = no;
            termType = type;
            termIpa = ipa;
            termPort = port;
            termRemarks = remarks;
        }
    }

    /// <summary>
    /// Smallest terminal record: the five read-only values of MappingItemTerminalInfo2 without the
    /// selState flag, so nothing on it can change after construction.
    /// </summary>
    class MappingItemTerminalInfo3 : DependencyObject
    {
        /// <summary>
        /// Same owner-scoped registration as in the other terminal classes, here owned by
        /// MappingItemTerminalInfo3.
        /// </summary>
        private static readonly DependencyPropertyKey termNoPropertyKey = DependencyProperty.RegisterReadOnly("termNo", typeof(long), typeof(MappingItemTerminalInfo3), new PropertyMetadata());
        public long termNo
        {
            get
            {
                return (long)GetValue(MappingItemTerminalInfo3.termNoPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo3.termNoPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey termTypePropertyKey = DependencyProperty.RegisterReadOnly("termType", typeof(string), typeof(MappingItemTerminalInfo3), new PropertyMetadata());
        public string termType
        {
            get
            {
                return (string)GetValue(MappingItemTerminalInfo3.termTypePropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo3.termTypePropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey termIpaPropertyKey = DependencyProperty.RegisterReadOnly("termIpa", typeof(string), typeof(MappingItemTerminalInfo3), new PropertyMetadata());
        public string termIpa
        {
            get
            {
                return (string)GetValue(MappingItemTerminalInfo3.termIpaPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo3.termIpaPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey termPortPropertyKey = DependencyProperty.RegisterReadOnly("termPort", typeof(string), typeof(MappingItemTerminalInfo3), new PropertyMetadata());
        public string termPort
        {
            get
            {
                return (string)GetValue(MappingItemTerminalInfo3.termPortPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo3.termPortPropertyKey, value);
            }
        }

        private static readonly DependencyPropertyKey termRemarksPropertyKey = DependencyProperty.RegisterReadOnly("termRemarks", typeof(string), typeof(MappingItemTerminalInfo3), new PropertyMetadata());
        public string termRemarks
        {
            get
            {
                return (string)GetValue(MappingItemTerminalInfo3.termRemarksPropertyKey.DependencyProperty);
            }
            private set
            {
                SetValue(MappingItemTerminalInfo3.termRemarksPropertyKey, value);
            }
        }

        /// <summary>
        /// Fixes all five values. Since no setter is reachable afterwards, showing a changed
        /// terminal means constructing a new instance and replacing the old one.
        /// </summary>
        public MappingItemTerminalInfo3(long no, string type, string ipa, string port, string remarks)
        {
            termNo = no;
            termType = type;
            termIpa = ipa;
            termPort = port;
            termRemarks = remarks;
        }
    }
}
