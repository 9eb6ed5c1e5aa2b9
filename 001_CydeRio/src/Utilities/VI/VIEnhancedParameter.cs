/*
 * Holds the settings of an enhanced connection mode: an enable flag, login user and password, a
 * key code, an alarm port and an SSL flag. It is a plain holder; every property but KeyNo passes
 * its value straight through to its backing field.
 */
namespace CydeRio.Utilities.VI
{
    class VIEnhancedParameter
    {
        private short enhancedEnable;
        private string loginUser;
        private string loginPassword;
        private string keyNo;

        /// <summary>
        /// KEY_NOCRYPT is the only code this class ever writes into keyNo; the other two codes are
        /// never stored here.
        /// </summary>
        public const string KEY_CRYPT_USERSETTING = "0";
        public const string KEY_CRYPT_SYSTEMSETTING = "1";
        public const string KEY_NOCRYPT = "2";

        private string alarmPort;
        private short sslCom;

        public short EnhancedEnable
        {
            get
            {
                return enhancedEnable;
            }
            set
            {
                enhancedEnable = value;
            }
        }

        public string LoginUser
        {
            get
            {
                return loginUser;
            }
            set
            {
                loginUser = value;
            }
        }

        public string LoginPassword
        {
            get
            {
                return loginPassword;
            }
            set
            {
                loginPassword = value;
            }
        }

        /// <summary>
        /// KeyNo reads null until its setter first runs, and from then on it reads KEY_NOCRYPT.
        /// </summary>
        public string KeyNo
        {
            get
            {
                return keyNo;
            }
            set
            {
                // The assigned value is discarded, so setting KeyNo to "0" still stores
                // KEY_NOCRYPT ("2").
                keyNo = KEY_NOCRYPT;
            }
        }

        public string AlarmPort
        {
            get
            {
                return alarmPort;
            }
            set
            {
                alarmPort = value;
            }
        }

        public short SslCom
        {
            get
            {
                return sslCom;
            }
            set
            {
                sslCom = value;
            }
        }
    }
}
