using System.Collections.Generic;
using System.Net.Http;
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public interface IOrionServersInfoProvider
    {
        /// <summary>
        /// Returns current state of orion server with appropriate <paramref name="hostName"/>
        /// </summary>
        /// <param name="hostName">Name of host to get orion server info for</param>
        InstallationSessionOrionServer GetCentralizedUpgradeStatus(string hostName);

        /// <summary>
        /// Returns current state of all servers and SWA.
        /// </summary>
        IEnumerable<InstallationSessionOrionServer> GetOrionServers();

        /// <summary>
        /// Decides whether the host in the request is this machine.
        /// </summary>
        bool IsLocalHost(HttpRequestMessage request, string hostName);
    }
}
