/*
 * Holds the report type names that the default factory recognises, as read-only strings.
 */
using System;

namespace ValteMex.NTM.BusinessLayer.Reports
{
    public static class KnownReportTypes
    {
        #region Fields

        /// <summary>
        /// DefaultReportDataProviderFactory.GetReport matches a requested type against these values
        /// exactly, including case and spaces, so renaming one changes which requests it accepts.
        /// </summary>
        public static readonly String InventoryReport = "Inventory";
        public static readonly String KnownConnectionsReport = "Known connections";
        public static readonly String SwitchPortsRepot = "Switch ports";
        public static readonly String SpanningTreeReport = "Spanning tree";
        public static readonly String VlansReport = "VLANs";
        public static readonly String SubnetsReport = "Subnets";
        public static readonly String ARPCahceReport = "ARP cache";
        public static readonly String ScheduledDiscoveryReport = "Scheduled discovery";

        #endregion
    }
}
