/*
 * Summarizes an installation: installed and upgraded products with their versions, the engine,
 * high-availability and additional web server lists, and the install package URI. It also carries
 * flags for a required reboot, a main-server installation and whether the scalability engine
 * installer is cached.
 */
using System.Collections.Generic;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Installer.WebApi.Models
{
    public class InstallationSummary
    {
        public IEnumerable<NamedProductVersion> InstalledProducts { get; set; }

        public IEnumerable<NamedProductVersion> UpgradedProducts { get; set; }

        public IEnumerable<OrionServer> Engines { get; set; }

        public IEnumerable<OrionServer> HighAvailabilityServers { get; set; }

        public IEnumerable<OrionServer> AdditionalWebServers { get; set; }

        public string InstallPackageUri { get; set; }

        public bool RebootRequired { get; set; }

        public bool MainServerInstallation { get; set; }

        public bool IsScalabilityEngineInstallerInCache { get; set; }
    }
}
