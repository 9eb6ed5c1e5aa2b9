/*
 * Holds two strings behind plain get/set properties, with no checks or conversion.
 */
namespace CydeRio.Utilities.KMSUnit
{
    class CryptKeyManage
    {
        public string Md5Key
        {
            get
            {
                return this.md5Key;
            }
            set
            {
                this.md5Key = value;
            }
        }

        public string EncKey
        {
            get
            {
                return this.encKey;
            }
            set
            {
                this.encKey = value;
            }
        }
        /// <summary>
        /// Both fields start as empty strings rather than null; the setters store any value as
        /// given, null included.
        /// </summary>
        private string md5Key = "";
        private string encKey = string.Empty;
    }
}
