// Stand-in for the maker's sign-in token library TokenAuth (a sign-in service is not rebuilt).
// Encrypt encrypts nothing: it returns a plain token made from the user, the password and the
// lifetime (seconds) it is given, as "user:password:lifetime" in Base64.
using System;
using System.Text;

namespace TokenAuth
{
    public class UserToken
    {
        private readonly string user;
        private readonly string password;
        private readonly Int64 lifetime;

        public UserToken(string user, string password, Int64 lifetime)
        {
            this.user = user;
            this.password = password;
            this.lifetime = lifetime;
        }

        public string Encrypt()
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password + ":" + lifetime.ToString()));
        }
    }
}
