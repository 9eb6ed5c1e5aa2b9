namespace CydeRio
{
    /// <summary>
    /// 言語ファイルのメッセージID（名前の番号、番号を持たない名前は言語ファイルの番号）
    /// </summary>
    public static class LangMID
    {
        /// <summary>
        /// Values are long to match the long literals passed to LangManager.Instance.GetMessage. In
        /// the B and C names the digits give the group, and the value adds a three-digit index:
        /// B10012_Add is 10012 followed by 001.
        /// </summary>
        public const long B10012_Add = 10012001;
        public const long B10012_AddCancel = 10012020;
        public const long B10012_Close = 10012019;
        public const long B10012_Update = 10012002;
        public const long B10012_UpdateClose = 10012021;
        /// <summary>
        /// This name holds the whole id, as the E and M names do, so the value must equal the
        /// digits in the name.
        /// </summary>
        public const long B20010107_Cam = 20010107;
        public const long C10013_NO = 10013009;
        public const long C10013_PortNo = 10013002;
        public const long C20017_ActionList = 20017011;
        public const long C20017_BitPos = 20017006;
        public const long C20017_CameraIPA = 20017005;
        public const long C20017_DwellSec = 20017007;
        public const long C20017_Guid = 20017012;
        public const long C20017_IpAddress = 20017003;
        public const long C20017_Model = 20017002;
        public const long C20017_Related = 20017004;
        public const long C20017_Seconds = 20017013;
        public const long C20017_Title = 20017001;
        public const long C20017_btnActAdd = 20017008;
        public const long C20017_btnActDelete = 20017010;
        public const long C20017_btnActUpdate = 20017009;
        /// <summary>
        /// Some of these ids also appear as bare literals, such as 10011004L and 10021006L in
        /// ServerConfigPageView, so changing a value here does not change those calls.
        /// </summary>
        public const long E10011001 = 10011001;
        public const long E10011003 = 10011003;
        public const long E10011004 = 10011004;
        public const long E10020002 = 10020002;
        public const long E10020004 = 10020004;
        public const long E10021002 = 10021002;
        public const long E10021006 = 10021006;
        public const long E10022015 = 10022015;
        public const long E10022016 = 10022016;
        public const long E10022017 = 10022017;
        public const long E10022018 = 10022018;
        public const long E10022019 = 10022019;
        public const long E10022020 = 10022020;
        public const long E10022021 = 10022021;
        public const long E10022022 = 10022022;
        public const long E10022023 = 10022023;
        public const long E10022024 = 10022024;
        public const long E60030001 = 60030001;
        public const long M10012010 = 10012010;
        public const long M10012011 = 10012011;
        public const long M10012016 = 10012016;
        public const long M10020015 = 10020015;
        public const long M60010001 = 60010001;
        public const long M60010004 = 60010004;
        public const long M60010005 = 60010005;
        public const long M60010020 = 60010020;
        public const long M60010021 = 60010021;
        public const long M60010022 = 60010022;
        public const long M60010023 = 60010023;
        public const long M60010024 = 60010024;
        public const long M60010025 = 60010025;
        public const long M60010026 = 60010026;
        public const long M60010027 = 60010027;
        public const long M60010028 = 60010028;
        public const long M60010029 = 60010029;
        public const long M60010030 = 60010030;
        public const long M60010031 = 60010031;
        public const long M60010032 = 60010032;
        public const long M60010033 = 60010033;
        public const long M60010034 = 60010034;
    }
}
