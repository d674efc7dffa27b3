/*
 * Holds a proxy URL as text together with optional network credentials.
 */
using System.Net;

namespace ValteMex.Administration.Common.ObjectModel.Proxy
{
    public class ProxySettings
    {
        public string Url { get; set; }

        public NetworkCredential Credentials { get; set; }
    }
}
