using System.Windows;

namespace ASF900UtilityTool.Mapping
{
    /// <summary>
    /// カメラ受信状況表示項目（RcvData は直近4時間の受信件数）
    /// </summary>
    internal class camRcvMappingItem : DependencyObject
    {
        /// <summary>
        /// As in the alarm item, these are read-only properties set once in the constructor.
        /// </summary>
        private static readonly DependencyPropertyKey CameraIdPropertyKey = DependencyProperty.RegisterReadOnly(
            "CameraId", typeof(string), typeof(camRcvMappingItem), new PropertyMetadata());
        private static readonly DependencyPropertyKey CameraIpaPropertyKey = DependencyProperty.RegisterReadOnly(
            "CameraIpa", typeof(string), typeof(camRcvMappingItem), new PropertyMetadata());
        private static readonly DependencyPropertyKey RcvDatePropertyKey = DependencyProperty.RegisterReadOnly(
            "RcvDate", typeof(string), typeof(camRcvMappingItem), new PropertyMetadata());
        private static readonly DependencyPropertyKey RcvDataPropertyKey = DependencyProperty.RegisterReadOnly(
            "RcvData", typeof(string[]), typeof(camRcvMappingItem), new PropertyMetadata());

        public string CameraId
        {
            get { return (string)GetValue(CameraIdPropertyKey.DependencyProperty); }
            private set { SetValue(CameraIdPropertyKey, value); }
        }

        public string CameraIpa
        {
            get { return (string)GetValue(CameraIpaPropertyKey.DependencyProperty); }
            private set { SetValue(CameraIpaPropertyKey, value); }
        }

        public string RcvDate
        {
            get { return (string)GetValue(RcvDatePropertyKey.DependencyProperty); }
            private set { SetValue(RcvDatePropertyKey, value); }
        }

        public string[] RcvData
        {
            get { return (string[])GetValue(RcvDataPropertyKey.DependencyProperty); }
            private set { SetValue(RcvDataPropertyKey, value); }
        }

        /// <summary>
        /// rcvData is not checked; null or an array of any length is stored as given.
        /// </summary>
        public camRcvMappingItem(string camId, string camIpa, string rcvDate, string[] rcvData)
        {
            // Must be created on the thread that reads the values, since DependencyObject checks
            // thread access.
            CameraId = camId;
            CameraIpa = camIpa;
            RcvDate = rcvDate;
            RcvData = rcvData;
        }
    }
}
