using System.Windows;

namespace ASF900UtilityTool.Mapping
{
    /// <summary>
    /// 警報履歴表示項目
    /// </summary>
    internal class alarmHistoryMappingItem : DependencyObject
    {
        /// <summary>
        /// The keys are private, so these properties are set only through the private setters in
        /// the constructor. Bindings can read them but not write them.
        /// </summary>
        private static readonly DependencyPropertyKey NoPropertyKey = DependencyProperty.RegisterReadOnly(
            "No", typeof(int), typeof(alarmHistoryMappingItem), new PropertyMetadata());
        private static readonly DependencyPropertyKey AlmFacePropertyKey = DependencyProperty.RegisterReadOnly(
            "AlmFace", typeof(string), typeof(alarmHistoryMappingItem), new PropertyMetadata());
        private static readonly DependencyPropertyKey CamNoPropertyKey = DependencyProperty.RegisterReadOnly(
            "CamNo", typeof(long), typeof(alarmHistoryMappingItem), new PropertyMetadata());
        private static readonly DependencyPropertyKey ShotDatePropertyKey = DependencyProperty.RegisterReadOnly(
            "ShotDate", typeof(string), typeof(alarmHistoryMappingItem), new PropertyMetadata());
        private static readonly DependencyPropertyKey DetectIdPropertyKey = DependencyProperty.RegisterReadOnly(
            "DetectId", typeof(string), typeof(alarmHistoryMappingItem), new PropertyMetadata());
        private static readonly DependencyPropertyKey ScorePropertyKey = DependencyProperty.RegisterReadOnly(
            "Score", typeof(string), typeof(alarmHistoryMappingItem), new PropertyMetadata());
        private static readonly DependencyPropertyKey RegFacePropertyKey = DependencyProperty.RegisterReadOnly(
            "RegFace", typeof(string), typeof(alarmHistoryMappingItem), new PropertyMetadata());

        public int No
        {
            get { return (int)GetValue(NoPropertyKey.DependencyProperty); }
            // The private setter is the only writer, so outside code cannot change No after
            // construction.
            private set { SetValue(NoPropertyKey, value); }
        }

        // 警報顔画像のパス
        public string AlmFace
        {
            // Holds the path as given; no file check is made here.
            get { return (string)GetValue(AlmFacePropertyKey.DependencyProperty); }
            private set { SetValue(AlmFacePropertyKey, value); }
        }

        public long CamNo
        {
            get { return (long)GetValue(CamNoPropertyKey.DependencyProperty); }
            private set { SetValue(CamNoPropertyKey, value); }
        }

        public string ShotDate
        {
            get { return (string)GetValue(ShotDatePropertyKey.DependencyProperty); }
            private set { SetValue(ShotDatePropertyKey, value); }
        }

        public string DetectId
        {
            get { return (string)GetValue(DetectIdPropertyKey.DependencyProperty); }
            private set { SetValue(DetectIdPropertyKey, value); }
        }

        public string Score
        {
            get { return (string)GetValue(ScorePropertyKey.DependencyProperty); }
            private set { SetValue(ScorePropertyKey, value); }
        }

        // 登録顔画像のパス
        public string RegFace
        {
            get { return (string)GetValue(RegFacePropertyKey.DependencyProperty); }
            private set { SetValue(RegFacePropertyKey, value); }
        }

        /// <summary>
        /// As a DependencyObject, an instance must be created and read on the same thread, normally
        /// the UI thread.
        /// </summary>
        public alarmHistoryMappingItem(int no, string almFace, long camNo, string shotDate, string detectId, string score, string regFace)
        {
            // Values are stored as passed, and null strings are accepted.
            No = no;
            AlmFace = almFace;
            CamNo = camNo;
            ShotDate = shotDate;
            DetectId = detectId;
            Score = score;
            RegFace = regFace;
        }
    }
}
