/*
 * Holds a named, described credential: a user name plus a password kept in a SecureString.
 */
using System.Security;

namespace ValteMex.Orion.Common.Models
{
    public class Credential
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string UserName { get; set; }

        public SecureString Password { get; set; }
    }
}
