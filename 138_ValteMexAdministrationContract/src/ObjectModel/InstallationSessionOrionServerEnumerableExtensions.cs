/*
 * Filters sets of session servers by their pre-install state. Upgradable and NotUpgradable split
 * any input into two disjoint parts by the same IsServerInCuSession test, while Updatable picks
 * only the Updatable state.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.Contract.ObjectModel
{
    public static class InstallationSessionOrionServerEnumerableExtensions
    {
        public static IEnumerable<InstallationSessionOrionServer> Updatable(
            this IEnumerable<InstallationSessionOrionServer> servers)
        {
            return servers.Where(x => x.PreInstallState == OrionServerPreInstallState.Updatable);
        }

        public static IEnumerable<InstallationSessionOrionServer> Upgradable(
            this IEnumerable<InstallationSessionOrionServer> servers)
        {
            // the upgradable is every server that is capable to any setting changes
            return servers.Where(IsServerInCuSession);
        }

        public static IEnumerable<InstallationSessionOrionServer> NotUpgradable(
            this IEnumerable<InstallationSessionOrionServer> servers)
        {
            // Exact complement of Upgradable, so a state added to the exclusion list moves its
            // servers from one result to the other.
            return servers.Where(server => !IsServerInCuSession(server));
        }

        public static bool IsServerInCuSession(this InstallationSessionOrionServer server)
        {
            // A server counts only when its state is none of Failed, NotUpdatable, UpToDate,
            // Excluded or the enum's default value; every other state passes.
            return server.PreInstallState != OrionServerPreInstallState.Failed &&
                   server.PreInstallState != default(OrionServerPreInstallState) &&
                   server.PreInstallState != OrionServerPreInstallState.NotUpdatable &&
                   server.PreInstallState != OrionServerPreInstallState.UpToDate &&
                   server.PreInstallState != OrionServerPreInstallState.Excluded;
        }
    }
}
