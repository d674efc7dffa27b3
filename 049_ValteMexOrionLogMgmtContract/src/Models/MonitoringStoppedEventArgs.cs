/*
 * Event data carrying the node ids whose monitoring stopped.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public class MonitoringStoppedEventArgs : EventArgs
    {
        public IEnumerable<int> NodeIds { get; }

        public MonitoringStoppedEventArgs(IEnumerable<int> nodeIds)
        {
            // Keeps the caller's sequence itself, without copying it.
            NodeIds = nodeIds;
        }
    }
}
