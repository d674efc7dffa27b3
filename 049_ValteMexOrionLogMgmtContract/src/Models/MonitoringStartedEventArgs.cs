/*
 * Event data for monitoring starting on a set of node ids, with a flag telling whether a license
 * was reserved.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public class MonitoringStartedEventArgs : EventArgs
    {
        public IEnumerable<int> NodeIds { get; }

        public bool LicenseReserved { get; }

        public MonitoringStartedEventArgs(IEnumerable<int> nodeIds, bool licenseReserved)
        {
            NodeIds = nodeIds;
            LicenseReserved = licenseReserved;
        }
    }
}
