using System.Net;

namespace ValteMex.Common.Net
{
    /// <summary>
    /// Makes a network credential from a user name that may carry its domain ("DOMAIN\user").
    /// </summary>
    public static class NetworkCredentialHelper
    {
        public static NetworkCredential GetNetworkCredential(string userName, string password)
        {
            var separator = userName == null ? -1 : userName.IndexOf('\\');
            return separator < 0
                ? new NetworkCredential(userName, password)
                : new NetworkCredential(userName.Substring(separator + 1), password, userName.Substring(0, separator));
        }
    }
}
