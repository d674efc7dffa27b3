/*
 * Answers lookups about the servers of a centralized upgrade and tells whether an HTTP request
 * came from a given host. Server queries are passed to ICentralizedUpgradeServersProvider.
 * IsLocalHost takes the caller's IP from whichever hosting context the request carries. It then
 * compares that IP with the addresses that DNS resolves for the host name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.ServiceModel.Channels;
using System.Web;
using Microsoft.Owin;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.WCF;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public class OrionServersInfoProvider : IOrionServersInfoProvider
    {
        private readonly ISwAdminProxyFactoryWrapper swAdminProxyFactory;
        private readonly ICentralizedUpgradeServersProvider centralizedUpgradeServersProvider;
        private readonly ILogger log;

        public OrionServersInfoProvider(ISwAdminProxyFactoryWrapper swAdminProxyFactory,
            ICentralizedUpgradeServersProvider centralizedUpgradeServersProvider,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(swAdminProxyFactory, "swAdminProxyFactory");
            Require.NotNull(centralizedUpgradeServersProvider, "centralizedUpgradeServersProvider");

            this.swAdminProxyFactory = swAdminProxyFactory;
            this.centralizedUpgradeServersProvider = centralizedUpgradeServersProvider;
            log = loggerFactory(GetType());
        }

        public InstallationSessionOrionServer GetCentralizedUpgradeStatus(string hostName)
        {
            // Returns null when no name matches. Case is ignored, so "HOST01" finds a server named
            // "host01".
            return centralizedUpgradeServersProvider.GetServers().FirstOrDefault(x =>
                x.Name.Equals(hostName, StringComparison.InvariantCultureIgnoreCase));
        }

        public IEnumerable<InstallationSessionOrionServer> GetOrionServers()
        {
            return centralizedUpgradeServersProvider.GetServers();
        }

        public bool IsLocalHost(HttpRequestMessage request, string hostName)
        {
            try
            {
                string currentIp = GetClientIpAddress(request);
                // An empty or whitespace address means no known context was found, and the method
                // returns false without a DNS lookup.
                if (!string.IsNullOrWhiteSpace(currentIp))
                {
                    return GetIPAddresses(hostName).Any(x => string.Equals(x, currentIp));
                }
            }
            catch (Exception ex)
            {
                // DNS failures, casts of unexpected property types and any other exception are
                // logged as a warning and then treated as not local.
                log.Warn(@"Error during checking if request is from local environment.", ex);
            }

            return false;
        }

        /// <summary>
        /// Returns ip adresses by given host name
        /// </summary>
        private IEnumerable<string> GetIPAddresses(string hostName)
        {
            var iPHostEntry = Dns.GetHostEntry(hostName);
            // Select is deferred, so the addresses are turned into text only as Any enumerates
            // them, and this stops at the first match.
            return iPHostEntry.AddressList.Select(a => a.ToString());
        }

        private string GetClientIpAddress(HttpRequestMessage request)
        {
            // The checks run in order: System.Web context, then WCF remote endpoint, then OWIN
            // context. The first key present wins, even if its address is empty.
            if (request.Properties.ContainsKey("MS_HttpContext"))
            {
                return ((HttpContextBase)request.Properties["MS_HttpContext"]).Request.UserHostAddress;
            }

            if (request.Properties.ContainsKey(RemoteEndpointMessageProperty.Name))
            {
                return ((RemoteEndpointMessageProperty)request.Properties[RemoteEndpointMessageProperty.Name]).Address;
            }

            if (request.Properties.ContainsKey("MS_OwinContext"))
            {
                return ((OwinContext)request.Properties["MS_OwinContext"]).Request.RemoteIpAddress;
            }

            // The empty string tells IsLocalHost that no address source was present.
            return string.Empty;
        }
    }
}
