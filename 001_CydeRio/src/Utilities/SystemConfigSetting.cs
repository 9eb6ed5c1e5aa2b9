/*
 * Carries five string settings (server version, client type and three mode values) with
 * pass-through properties that do no checks.
 */
namespace CydeRio.Utilities
{
    class SystemConfigSetting
    {
        /// <summary>
        /// No constructor or initializer assigns these fields, so each property returns null until
        /// it is set.
        /// </summary>
        private string _serverVersion;
        private string _clientType;
        private string _OnlineMode;
        private string _OfflineMode;
        private string _ApplyMode;

        public string ServerVersion
        {
            get { return _serverVersion; }
            set { _serverVersion = value; }
        }
        public string ClientType
        {
            get { return _clientType; }
            set { _clientType = value; }
        }
        public string OnlineMode
        {
            get { return _OnlineMode; }
            set { _OnlineMode = value; }
        }
        public string OfflineMode
        {
            get { return _OfflineMode; }
            set { _OfflineMode = value; }
        }
        public string ApplyMode
        {
            get { return _ApplyMode; }
            set { _ApplyMode = value; }
        }
    }
}
