/*
 * Combinable options for MonitorNodes: ReserveLicense 1, AllowPartialMonitoring 2, DryRun 4.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Contract.Models.Enums
{
    [Flags]
    public enum MonitorNodesOptions
    {
        None = 0,
        ReserveLicense = 1 << 0,
        AllowPartialMonitoring = 1 << 1,
        DryRun = 1 << 2
    }
}
