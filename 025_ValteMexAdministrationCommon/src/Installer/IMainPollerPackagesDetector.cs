using System.Collections.Generic;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    /// Detects installed and installation-pending packages on main poller server
    /// </summary>
    public interface IMainPollerPackagesDetector
    {
        /// <summary>
        /// Packages also covers installation-pending ones, while InstalledPackages holds only those
        /// already installed.
        /// </summary>
        IReadOnlyList<PackageReference> Packages { get; }
        IReadOnlyList<PackageReference> InstalledPackages { get; }
        /// <summary>
        /// Tells whether this server is a scalability engine.
        /// </summary>
        bool IsScalabilityEngine { get; }
    }
}
