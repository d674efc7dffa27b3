/*
 * Converts OsVersions enum values into display names through a fixed lookup table. GetName indexes
 * the dictionary directly, so an enum value without an entry throws KeyNotFoundException rather
 * than getting a fallback name. Some labels cover more than one release; for example, Windows10
 * maps to a combined label.
 */
using System.Collections.Generic;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Utils
{
    public static class OsVersionsExtensions
    {
        /// <summary>
        /// Each OsVersions member that GetName may receive needs an entry here. A duplicate key
        /// would make the initializer throw when the type is first used, so every later call would
        /// fail with TypeInitializationException.
        /// </summary>
        private static readonly Dictionary<OsVersions, string> nameMapping = new Dictionary<OsVersions, string>()
        {
            { OsVersions.Undetected, "Undetected" },
            { OsVersions.WindowsXp, "Windows XP" },
            { OsVersions.WindowsServer2003, "Windows Server 2003" },
            { OsVersions.WindowsServer2003Sp1, "Windows Server 2003 SP1" },
            { OsVersions.WindowsServer2003Sp2, "Windows Server 2003 SP2" },
            { OsVersions.WindowsServer2003R2, "Windows Server 2003 R2" },
            { OsVersions.WindowsServer2003R2Sp1, "Windows Server 2003 R2 SP1" },
            { OsVersions.WindowsServer2003R2Sp2, "Windows Server 2003 R2 SP2" },
            { OsVersions.WindowsVista, "Windows Vista" },
            { OsVersions.WindowsVistaSp1, "Windows Vista SP1" },
            { OsVersions.WindowsVistaSp2, "Windows Vista SP2" },
            { OsVersions.WindowsServer2008, "Windows Server 2008" },
            { OsVersions.WindowsServer2008Sp2, "Windows Server 2008 SP2" },
            { OsVersions.WindowsServer2008R2, "Windows Server 2009 R2" },
            { OsVersions.WindowsServer2008R2Sp1, "Windows Server 2008 R2 SP1" },
            { OsVersions.Windows7, "Windows 7" },
            { OsVersions.Windows7Sp1, "Windows 7 SP1" },
            { OsVersions.WindowsServer2012, "Windows Server 2012" },
            { OsVersions.WindowsServer2012R2, "Windows Server 2012 R2" },
            { OsVersions.Windows8, "Windows 8" },
            { OsVersions.Windows81, "Windows 8.1" },
            { OsVersions.Windows10, "Windows 10, Windows 10.1" },
            { OsVersions.Windows11, "Windows 11" },
            { OsVersions.WindowsServer2016, "Windows Server 2016" },
            { OsVersions.WindowsServer2019, "Windows Server 2019" },
            { OsVersions.WindowsServer2022, "Windows Server 2022" },
        };

        public static string GetName(this OsVersions os)
        {
            // The indexer throws KeyNotFoundException for unmapped values, including numeric casts
            // that are not named members.
            return nameMapping[os];
        }
    }
}
