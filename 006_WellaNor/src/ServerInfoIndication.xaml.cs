/*
 * Holds one indication row: detection time, list text and detail as strings, plus a category where
 * 0 is event and 1 is alarm.
 */
namespace WellaNor
{
    /// <summary>
    /// ServerInfoIndication の概要の説明です
    /// </summary>
    public class ServerInfoIndication
    {
        public const int CATEGORY_EVENT = 0;
        public const int CATEGORY_ALARM = 1;
        public string DetectDttm { get; set; }
        public string ListInfo { get; set; }
        public int Category { get; set; }
        public string ListDetail{ get; set; }
    }
}
