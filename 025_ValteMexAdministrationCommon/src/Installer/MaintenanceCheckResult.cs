/*
 * Result of a maintenance check. Results starts as an empty list, so it is null only if a caller
 * assigns null.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Installer
{
    public class MaintenanceCheckResult
    {
        public bool HasActiveMaintenance { get; set; }
        
        public IEnumerable<ILicenseCheckResult> Results { get; set; } = new List<ILicenseCheckResult>();
    }
}
