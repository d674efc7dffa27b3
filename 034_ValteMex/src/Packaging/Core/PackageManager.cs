/*
 * Reports which packages count as installed, and holds the entry point for the system update.
 * GetInstalledPackages always returns the same static list of twelve package identifiers, and
 * UpdateSystem takes an update context plus a progress reporter.
 */
namespace ValteMex.Packaging.Core
{
    using ValteMex.Packaging.Core.PostActions.AssemblyResolverRegistration;
    using ValteMex.Packaging.Core.PostActions.Database;
    using ValteMex.Packaging.Core.PostActions.MenuItems;
    using ValteMex.Packaging.Core.PostActions.TimeSeries;
    using ValteMex.Packaging.Core.PostActions.Website;
    using ValteMex.Packaging.Core.State.Artifacts;
    using ValteMex.Packaging.Contract;
    using ValteMex.Packaging.Contract.PostActions.AssemblyResolverRegistration;
    using ValteMex.Packaging.Contract.PostActions.Database;
    using ValteMex.Logging;
    using System.Collections.Generic;
    using System.Xml.Linq;

    public class PackageManager
    {
        private static  Log log = new Log();

        /// <summary>
        /// Every caller receives the same static list object, typed as a read-only sequence of
        /// identifiers.
        /// </summary>
        public IEnumerable<IPackageIdentifier> GetInstalledPackages(Maybe<XDocument> artifactConfiguration)
        {
            return hardcodedPackageList;
        }

        public void UpdateSystem(UpdateSystemContext updateSystemContext, IProgressReporter progressReporter)
        {
        }

        private static IEnumerable<IPackageIdentifier> hardcodedPackageList = new List<PackageIdentifier>
        {
            new PackageIdentifier ("Orion", "1.0.0.0"),
            new PackageIdentifier ("Orion.Interfaces", "1.0.0.0"),
            new PackageIdentifier ("Orion.Topology", "1.0.0.0"),
            new PackageIdentifier ("Orion.Wireless", "1.0.0.0"),
            new PackageIdentifier ("Orion.Wireless.Heatmaps", "1.0.0.0"),
            new PackageIdentifier ("Orion.AssetInventory", "1.0.0.0"),
            new PackageIdentifier ("Orion.HardwareHealth", "1.0.0.0"),
            new PackageIdentifier ("Orion.UCS", "1.0.0.0"),
            new PackageIdentifier ("Orion.Interfaces.SNMP", "1.0.0.0"),
            new PackageIdentifier ("Orion.Interfaces.WMI", "1.0.0.0"),
            new PackageIdentifier ("Orion.DeviceStudio", "4.10.0.0"),
            new PackageIdentifier ("Orion.F5", "1.0.0.0")
        };
    }
}
