using System.Collections.Generic;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Utils
{
    public static class OsVersionsExtensions
    {
        /// <summary>
        /// Display names per OsVersions value. Every value that can reach GetName needs an entry
        /// here, and the text is shown as it stands.
        /// </summary>
        private static readonly Dictionary<OsVersions, string> nameMapping = new Dictionary<OsVersions, string>()
        {
            { OsVersions.UNDETECTED, "Undetected" },
            { OsVersions.XP, "Windows XP" },
            { OsVersions.SRV_2003, "Windows Server 2003" },
            { OsVersions.SRV_2003_SP1, "Windows Server 2003 SP1" },
            { OsVersions.SRV_2003_SP2, "Windows Server 2003 SP2" },
            { OsVersions.SRV_2003_R2, "Windows Server 2003 R2" },
            { OsVersions.SRV_2003_R2_SP1, "Windows Server 2003 R2 SP1" },
            { OsVersions.SRV_2003_R2_SP2, "Windows Server 2003 R2 SP2" },
            { OsVersions.VISTA, "Windows Vista" },
            { OsVersions.VISTA_SP1, "Windows Vista SP1" },
            { OsVersions.VISTA_SP2, "Windows Vista SP2" },
            { OsVersions.SRV_2008, "Windows Server 2008" },
            { OsVersions.SRV_2008_SP2, "Windows Server 2008 SP2" },
            { OsVersions.SRV_2009_R2, "Windows Server 2009 R2" },
            { OsVersions.SRV_2008_R2_SP1, "Windows Server 2008 R2 SP1" },
            { OsVersions.WINDOWS_7, "Windows 7" },
            { OsVersions.WINDOWS_7_SP1, "Windows 7 SP1" },
            { OsVersions.SRV_2012, "Windows Server 2012" },
            { OsVersions.SRV_2012_R2, "Windows Server 2012 R2" },
            { OsVersions.WINDOWS_8, "Windows 8" },
            { OsVersions.WINDOWS_8_1, "Windows 8.1" },
            { OsVersions.WINDOWS_10_CORRECTED, "Windows 10, Windows 10.1" },
            { OsVersions.WINDOWS_11, "Windows 11" },
            { OsVersions.SRV_2016, "Windows Server 2016" },
            { OsVersions.SRV_2019, "Windows Server 2019" },
            { OsVersions.SRV_2022, "Windows Server 2022" },
        };

        public static string GetName(this OsVersions os)
        {
            // The dictionary indexer throws KeyNotFoundException for a value without an entry, so
            // adding a member to OsVersions also needs a line in nameMapping.
            return nameMapping[os];
        }
    }
}
