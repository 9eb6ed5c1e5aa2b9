/*
 * Defines three WPF row types for the I/O screens: an I/O unit, an I/O action tied to a camera and
 * a bit position, and a MAC/IP pair. Each exposes its fields as read-only dependency properties
 * registered with private keys, so bindings can read them but only the class can write them. The
 * one exception is the action number, which has a public setter. In the page code, unit rows come
 * from ioUnitTable with a 1-based counter, and action rows come from ioActionTable, filtered by
 * unit ID, with the dwell time already converted to seconds.
 */
using System.Windows;

namespace CydeRio.MapView
{
    /// <summary>
    /// IO機設定画面情報格納クラス
    /// </summary>
    class MappingItemIOUnitInfo : DependencyObject
    {
        #region プロパティ定義

        /// <summary>プロパティキー：No</summary>
        private static readonly DependencyPropertyKey iounitNumPropertyKey =
            DependencyProperty.RegisterReadOnly("iounitNum", typeof(int), typeof(MappingItemIOUnitInfo), new PropertyMetadata());

        /// <summary>プロパティキー：Model</summary>
        private static readonly DependencyPropertyKey iounitModelPropertyKey =
            DependencyProperty.RegisterReadOnly("iounitModel", typeof(string), typeof(MappingItemIOUnitInfo), new PropertyMetadata());

        /// <summary>プロパティキー：IPアドレス</summary>
        private static readonly DependencyPropertyKey iounitIpaPropertyKey =
            DependencyProperty.RegisterReadOnly("iounitIpa", typeof(string), typeof(MappingItemIOUnitInfo), new PropertyMetadata());

        /// <summary>プロパティキー：Port</summary>
        private static readonly DependencyPropertyKey iounitPortPropertyKey =
            DependencyProperty.RegisterReadOnly("iounitPort", typeof(string), typeof(MappingItemIOUnitInfo), new PropertyMetadata());

        /// <summary>プロパティキー：備考</summary>
        private static readonly DependencyPropertyKey iounitRemarksPropertyKey =
            DependencyProperty.RegisterReadOnly("iounitRemarks", typeof(string), typeof(MappingItemIOUnitInfo), new PropertyMetadata());

        /// <summary>プロパティ：No</summary>
        public int iounitNum
        {
            // In the page code this is the 1-based row position in the table, not a database key;
            // the database identifier is kept separately in iounitId.
            get { return (int)GetValue(iounitNumPropertyKey.DependencyProperty); }
            private set { SetValue(iounitNumPropertyKey, value); }
        }

        /// <summary>プロパティ：Model</summary>
        public string iounitModel
        {
            // Model text is taken from the Model column in the page code and shown as is.
            get { return (string)GetValue(iounitModelPropertyKey.DependencyProperty); }
            private set { SetValue(iounitModelPropertyKey, value); }
        }

        /// <summary>プロパティ：IPアドレス</summary>
        public string iounitIpa
        {
            get { return (string)GetValue(iounitIpaPropertyKey.DependencyProperty); }
            private set { SetValue(iounitIpaPropertyKey, value); }
        }

        /// <summary>プロパティ：Port</summary>
        public string iounitPort
        {
            // Port is kept as text straight from the Port column, so no numeric range check
            // applies.
            get { return (string)GetValue(iounitPortPropertyKey.DependencyProperty); }
            private set { SetValue(iounitPortPropertyKey, value); }
        }

        /// <summary>プロパティ：備考</summary>
        public string iounitRemarks
        {
            get { return (string)GetValue(iounitRemarksPropertyKey.DependencyProperty); }
            private set { SetValue(iounitRemarksPropertyKey, value); }
        }

        /// <summary>プロパティ：iounitId</summary>
        public long iounitId
        {
            // Unlike the other members, this is a plain auto-property with a public setter, not a
            // dependency property. It has no property key, and setting it raises no
            // dependency-property change.
            get;
            set;
        }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MappingItemIOUnitInfo(int no, string model, string ipa, string port, string remarks, long id)
        {
            //No
            iounitNum = no;
            // Each assignment goes through a private key. The static keys are created during type
            // initialisation, before this constructor can run.
            iounitModel = model;
            iounitIpa = ipa;
            iounitPort = port;
            iounitRemarks = remarks;
            // In the page code this comes from the IoUnitID column, the same column that
            // ioactionMappingAll filters actions on.
            iounitId = id;
        }
    }

    /// <summary>
    /// IO機設定画面情報格納クラス
    /// </summary>
    class MappingItemIOAction : DependencyObject
    {
        #region プロパティ定義

        /// <summary>プロパティキー：No</summary>
        private static readonly DependencyPropertyKey ioactNumPropertyKey =
            DependencyProperty.RegisterReadOnly("ioactNum", typeof(long), typeof(MappingItemIOAction), new PropertyMetadata());
        /// <summary>
        /// Database identifiers of the action, its camera and its I/O unit, stored as long. The
        /// page code substitutes 0 when a column holds no value.
        /// </summary>
        private static readonly DependencyPropertyKey ioactIdPropertyKey =
            DependencyProperty.RegisterReadOnly("ioactId", typeof(long), typeof(MappingItemIOAction), new PropertyMetadata());
        private static readonly DependencyPropertyKey ioactCamInfoIdPropertyKey =
            DependencyProperty.RegisterReadOnly("ioactCamInfoId", typeof(long), typeof(MappingItemIOAction), new PropertyMetadata());
        private static readonly DependencyPropertyKey ioactIoUnitIdPropertyKey =
            DependencyProperty.RegisterReadOnly("ioactIoUnitId", typeof(long), typeof(MappingItemIOAction), new PropertyMetadata());
        //name
        private static readonly DependencyPropertyKey ioactCamIpaPropertyKey =
            DependencyProperty.RegisterReadOnly("ioactCamIpa", typeof(string), typeof(MappingItemIOAction), new PropertyMetadata());
        //BitPos
        private static readonly DependencyPropertyKey ioactBitPosPropertyKey =
            DependencyProperty.RegisterReadOnly("ioactBitPos", typeof(int), typeof(MappingItemIOAction), new PropertyMetadata());
        //Dwelltime
        private static readonly DependencyPropertyKey ioactDwellSecPropertyKey =
            DependencyProperty.RegisterReadOnly("ioactDwellSec", typeof(int), typeof(MappingItemIOAction), new PropertyMetadata());
        //CamGuid
        private static readonly DependencyPropertyKey ioactCamGuidPropertyKey =
            DependencyProperty.RegisterReadOnly("ioactCamGuid", typeof(string), typeof(MappingItemIOAction), new PropertyMetadata());

        /// <summary>プロパティ：No</summary>
        public long ioactNum
        {
            get { return (long)GetValue(ioactNumPropertyKey.DependencyProperty); }
            // This is the only public setter here, so callers can renumber an action after it is
            // built. It still writes through the private key, which the class holds.
            set { SetValue(ioactNumPropertyKey, value); }
        }
        public long ioactId
        {
            get { return (long)GetValue(ioactIdPropertyKey.DependencyProperty); }
            // ioactId is read-only to callers and keeps the IoActID value of the stored action.
            private set { SetValue(ioactIdPropertyKey, value); }
        }
        public long ioactCamInfoId
        {
            get { return (long)GetValue(ioactCamInfoIdPropertyKey.DependencyProperty); }
            private set { SetValue(ioactCamInfoIdPropertyKey, value); }
        }
        public long ioactIoUnitId
        {
            get { return (long)GetValue(ioactIoUnitIdPropertyKey.DependencyProperty); }
            private set { SetValue(ioactIoUnitIdPropertyKey, value); }
        }
        //Name
        public string ioactCamIpa
        {
            // Holds the camera IP string. In the page code it comes from CamIpa and is the second
            // sort key, after the bit position.
            get { return (string)GetValue(ioactCamIpaPropertyKey.DependencyProperty); }
            private set { SetValue(ioactCamIpaPropertyKey, value); }
        }
        //BitPos
        public int ioactBitPos
        {
            // The bit position is an int here although the page code reads it from a short column.
            // The widening is implicit, and a missing value becomes 0.
            get { return (int)GetValue(ioactBitPosPropertyKey.DependencyProperty); }
            private set { SetValue(ioactBitPosPropertyKey, value); }
        }
        //Dwelltime
        public int ioactDwellSec
        {
            // Dwell time in whole seconds: the page code divides the millisecond DwellTM value by
            // 1000 with integer division. So 2500 ms is stored as 2 and 999 ms as 0.
            get { return (int)GetValue(ioactDwellSecPropertyKey.DependencyProperty); }
            private set { SetValue(ioactDwellSecPropertyKey, value); }
        }
        //CamGuid
        public string ioactCamGuid
        {
            get { return (string)GetValue(ioactCamGuidPropertyKey.DependencyProperty); }
            private set { SetValue(ioactCamGuidPropertyKey, value); }
        }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MappingItemIOAction(
                long ioactnum,
                long ioactid,
                long caminfoid,
                long iounitid,
                string camipa,
                int bitpos,
                int dwelltime,
                 string camguid)
        {
            //No
            ioactNum = ioactnum;
            // Every value except the number is set only here, through the private keys, so these
            // fields stay fixed for the item's lifetime.
            ioactId = ioactid;
            ioactCamInfoId = caminfoid;
            ioactIoUnitId = iounitid;
            ioactCamIpa = camipa;
            ioactBitPos = bitpos;
            ioactDwellSec = dwelltime;
            // The camera GUID is kept as a string taken from CamGuid in the page code; a null
            // value is stored as null.
            ioactCamGuid = camguid;
        }
    }

    /// <summary>
    /// MacAddress画面情報格納クラス
    /// </summary>
    class MappingItemMacList : DependencyObject
    {
        #region プロパティ定義
        /// <summary>プロパティ：No</summary>
        public long Seq
        {
            get { return (long)GetValue(SeqPropertyKey.DependencyProperty); }
            private set { SetValue(SeqPropertyKey, value); }
        }


        /// <summary>プロパティ：MACアドレス</summary>
        public string MacAddress
        {
            // MAC and IP strings are stored exactly as passed to the constructor, with no format
            // check.
            get { return (string)GetValue(MacPropertyKey.DependencyProperty); }
            private set { SetValue(MacPropertyKey, value); }
        }

        /// <summary>プロパティ：IPアドレス</summary>
        public string Ipa
        {
            get { return (string)GetValue(IpaPropertyKey.DependencyProperty); }
            private set { SetValue(IpaPropertyKey, value); }
        }

        /// <summary>プロパティキー：No</summary>
        private static readonly DependencyPropertyKey SeqPropertyKey =
         DependencyProperty.RegisterReadOnly("seq", typeof(long), typeof(MappingItemMacList), new PropertyMetadata());
        /// <summary>プロパティキー：MACアドレス</summary>
        private static readonly DependencyPropertyKey MacPropertyKey =
            DependencyProperty.RegisterReadOnly("mac", typeof(string), typeof(MappingItemMacList), new PropertyMetadata());

        /// <summary>プロパティキー：IPアドレス</summary>
        private static readonly DependencyPropertyKey IpaPropertyKey =
            DependencyProperty.RegisterReadOnly("ipa", typeof(string), typeof(MappingItemMacList), new PropertyMetadata());


        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mac">MACアドレス</param>
        /// <param name="ipa">IPアドレス</param>
        public MappingItemMacList(string mac, string ipa)
        {
            // MACアドレス
            MacAddress = mac;
            // IPアドレス
            Ipa = ipa;
        }
    }
}
