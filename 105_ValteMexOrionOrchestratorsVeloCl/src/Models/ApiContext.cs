/*
 * Holds the HTTPS addresses and user for one orchestrator connection, computed once from host and
 * port; only SessionCookie changes later, when the login handler sets it.
 */
using System;
using System.Net;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models
{
    public class ApiContext
    {
        private const string ApiUriPath = "portal/rest/";

        public string NetworkLocation { get; }
        public int Port { get; }
        public string ApiEndpoint { get; }
        public ApiUser User { get; }

        public Cookie SessionCookie { get; set; }
        
        public ApiContext(string ipAddressOrHostname, int port, ApiUser user)
        {
            if (string.IsNullOrEmpty(ipAddressOrHostname))
            {
                throw new ArgumentNullException(nameof(ipAddressOrHostname));
            }

            var uriBuilder = new UriBuilder(Uri.UriSchemeHttps, ipAddressOrHostname.Trim('/'), port, ApiUriPath);

            NetworkLocation = uriBuilder.Uri.GetLeftPart(UriPartial.Authority);
            Port = uriBuilder.Uri.Port;
            ApiEndpoint = uriBuilder.Uri.AbsoluteUri;
            User = user ?? throw new ArgumentNullException(nameof(user));
        }
    }
}
