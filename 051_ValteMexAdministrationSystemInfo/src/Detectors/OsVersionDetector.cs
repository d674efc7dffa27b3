/*
 * Works out which Windows release is running by asking the native checker to test each entry of a
 * fixed table of version definitions against the current OS. A 10.0 server match is then refined
 * to Server 2019 through a separate checker call. DetectOsVersion and DetectOsEdition each repeat
 * the full lookup on every call. DetectOsVersionSupportState uses the same lookup and, when
 * nothing matches, compares the OS with the oldest table entry to tell older systems from newer
 * ones. Table entries must be mutually exclusive for the checker, because the lookup uses
 * SingleOrDefault, which throws when two entries match.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.ReleaseManagement.Model;

#endregion

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
    public sealed class OsVersionDetector : IOsVersionDetector
    {
        /// <summary>
        /// Performs every native version comparison; this class only owns the definition table and
        /// picks the result.
        /// </summary>
        private readonly IOsVersionChecker checker;
        private readonly ILogger logger;
        /// <summary>
        /// Kept out of osDefinitions because its numbers and product type (10.0, SP 0, server) are
        /// identical to the Server 2016 entry, so the table alone cannot tell them apart. It is
        /// returned only after the 2016 entry has matched and IsWindowsServer2019 confirms the
        /// caption.
        /// </summary>
        private readonly NamedOsVersionDefinition windowsServer2019Defenition = new(
            10, 0, 0, OsProductType.Server, OsVersions.WindowsServer2019);
        /// <summary>
        /// List order does not affect matching, since SingleOrDefault tests every entry.
        /// Workstation releases appear twice, split into Personal and NotPersonal, so the checker's
        /// home-edition test leaves exactly one of each pair true. Service-pack entries such as 6.1
        /// SP1 are distinct from 6.1 SP0 because the checker requires the service pack to be equal.
        /// </summary>
        private readonly List<NamedOsVersionDefinition> osDefinitions = new List<NamedOsVersionDefinition>
        {
            new(6, 0, 0, OsProductType.Workstation, OsVersions.WindowsVista),
            new(6, 0, 0, OsProductType.Server, OsVersions.WindowsServer2008),
            new(6, 1, 0, OsProductType.Workstation, OsVersions.Windows7, OsEditionType.Personal),
            new(6, 1, 0, OsProductType.Workstation, OsVersions.Windows7, OsEditionType.NotPersonal),
            new(6, 1, 0, OsProductType.Server, OsVersions.WindowsServer2008R2),
            new(6, 1, 1, OsProductType.Server, OsVersions.WindowsServer2008R2Sp1),
            new(6, 2, 0, OsProductType.Workstation, OsVersions.Windows8, OsEditionType.NotPersonal),
            new(6, 2, 0, OsProductType.Workstation, OsVersions.Windows8, OsEditionType.Personal),
            new(6, 2, 0, OsProductType.Server, OsVersions.WindowsServer2012),
            new(6, 3, 0, OsProductType.Server, OsVersions.WindowsServer2012R2),
            new(6, 3, 0, OsProductType.Workstation, OsVersions.Windows81, OsEditionType.NotPersonal),
            new(6, 3, 0, OsProductType.Workstation, OsVersions.Windows81, OsEditionType.Personal),
            new(10, 0, 0, OsProductType.Workstation, OsVersions.Windows10, OsEditionType.NotPersonal),
            new(10, 0, 0, OsProductType.Workstation, OsVersions.Windows10, OsEditionType.Personal),
            new(10, 0, 0, OsProductType.Server, OsVersions.WindowsServer2016),
            new(6, 0, 1, OsProductType.Workstation, OsVersions.WindowsVistaSp1),
            new(6, 0, 2, OsProductType.Workstation, OsVersions.WindowsVistaSp2),
            new(6, 0, 2, OsProductType.Server, OsVersions.WindowsServer2008Sp2),
            new(6, 1, 1, OsProductType.Workstation, OsVersions.Windows7Sp1, OsEditionType.NotPersonal),
            new(6, 1, 1, OsProductType.Workstation, OsVersions.Windows7Sp1, OsEditionType.Personal)
        };

        public OsVersionDetector(IOsVersionChecker checker, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(checker);
            // Creates a logger named after the runtime type, so messages carry this detector's
            // type.
            logger = loggerFactory(GetType());
            this.checker = checker;
        }

        /// <summary>
        /// Returns Undetected when no table entry matches; on a match, logs both the version and
        /// the edition before returning the version.
        /// </summary>
        public OsVersions DetectOsVersion()
        {
            OsVersions result = OsVersions.Undetected;

            NamedOsVersionDefinition? os = GetCurrentOsVersion();
            if (os != null)
            {
                logger.Info("Detected OS Version: " + os.OsVersion + " edition " + os.OsEditionType);
                result = os.OsVersion;
            }

            return result;
        }

        /// <summary>
        /// NotSpecified is returned both when detection fails and when the matched entry has no
        /// edition, as with the server and Vista entries.
        /// </summary>
        public OsEditionType DetectOsEdition()
        {
            OsEditionType result = OsEditionType.NotSpecified;

            NamedOsVersionDefinition? os = GetCurrentOsVersion();
            if (os != null)
            {
                result = os.OsEditionType;
            }

            return result;
        }

        /// <summary>
        /// Example: an unlisted OS 5.1 is below the oldest entry (6.0 SP0) and gives Older. An
        /// unlisted 6.0 SP3 or a higher release is not below 6.0 SP0 and gives Newer.
        /// </summary>
        public VersionSupportState DetectOsVersionSupportState()
        {
            if (GetCurrentOsVersion() != null)
            {
                return VersionSupportState.Known;
            }

            // Vista and Server 2008 both sort as 6.0 SP0; the stable sort keeps Vista first.
            // Either works here, because IsCurrentOsOlderThanProvided ignores the product type.
            NamedOsVersionDefinition firstVersion = osDefinitions
                .OrderBy(os => os.MajorVersion)
                .ThenBy(os => os.MinorVersion)
                .ThenBy(os => os.ServicePack)
                .First();

            return checker.IsCurrentOsOlderThanProvided(firstVersion) ? VersionSupportState.Older : VersionSupportState.Newer;
        }

        /// <summary>
        /// Search for current OS Version in supported OS Version list. If Windows Server 2019 is detected, return specific object not included in list of definitions.
        /// </summary>
        /// <returns>Version of OS or null if no valid version was found.</returns>
        private NamedOsVersionDefinition? GetCurrentOsVersion()
        {
            // Runs IsOsVersionEqual on each definition; it throws if more than one entry matches
            // the running OS.
            NamedOsVersionDefinition? currentOS = osDefinitions.SingleOrDefault(checker.IsOsVersionEqual);
            // The && chain ensures the WMI-based Server 2019 query runs only after the 2016 entry
            // has already matched.
            return currentOS != null
                   && currentOS.OsVersion == OsVersions.WindowsServer2016 && checker.IsWindowsServer2019()
                       ? windowsServer2019Defenition
                       : currentOS;
        }

        /// <summary>
        /// Extends the base definition read by the checker with the OsVersions label reported to
        /// callers.
        /// </summary>
        private class NamedOsVersionDefinition : OsVersionDefinition
        {
            public NamedOsVersionDefinition(int majorVersion, int minorVersion, short servicePack, OsProductType osProductType, OsVersions osVersion,
                OsEditionType editionType = OsEditionType.NotSpecified)
                : base(majorVersion, minorVersion, servicePack, osProductType, editionType)
            {
                OsVersion = osVersion;
            }
            public OsVersions OsVersion { get; private set; }
        }
    }
}
