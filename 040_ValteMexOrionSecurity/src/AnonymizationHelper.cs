/*
 * Derives a repeatable pseudonym from a user name using HMAC-SHA256 over its UTF-8 bytes, keyed
 * with the UTF-8 salt, so the same name and salt always give the same result.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ValteMex.Orion.Security
{
    public static class AnonymizationHelper
    {
        public static string AnonymizeUserName(string userName, string salt)
        {
            if (userName == null)
                throw new ArgumentNullException(nameof(userName));

            if (salt == null)
                throw new ArgumentNullException(nameof(salt));

            var encoding = new UTF8Encoding();
            var hmac = new HMACSHA256(encoding.GetBytes(salt));

            byte[] userNameBytes = encoding.GetBytes(userName);
            byte[] anonymizedUserNameBytes = hmac.ComputeHash(userNameBytes).Take(20).ToArray();

            // The twenty kept bytes become 40 uppercase hex characters once the dashes from
            // BitConverter are removed.
            return BitConverter.ToString(anonymizedUserNameBytes).Replace("-", "");
        }
    }
}
