/*
 * Holds three notification code strings in GUID form and gathers them into a read-only collection,
 * so a code can be checked against the known set.
 */
using System.Collections.Generic;

namespace ValteMex.Netflow.Contracts
{
    public static class NetflowNotificationCodes
    {
        public const string SQLExpress = "21A62CC6-D1D0-43DF-BC9E-2D9C160B5F7A";
        public const string SqlExpressDbSizeLimit = "E5EB2138-C805-461F-8E3C-E40EF7BB67E0";
        public const string SqlDbMaintenanceForceModeFailed = "6F1C198E-1A71-44FC-B1BE-A48DC8C69BE0";

        /// <summary>
        /// Backed by an array, so a new code needs both its constant and an entry here.
        /// </summary>
        public static readonly IReadOnlyCollection<string> Codes = new[]
        {
            SQLExpress,
            SqlExpressDbSizeLimit,
            SqlDbMaintenanceForceModeFailed
        };
    }
}
