/*
 * Carries web console login credentials as SecureString values.
 */
using System.Security;

namespace ValteMex.Administration.Utils
{
    public class OrionWebConsoleCredentials
    {
        public SecureString Username { get; set; }
        public SecureString Password { get; set; }
    }
}
