/*
 * Plugin contract for a poller assignments page: it lists resources and toolbar buttons, says
 * whether poller scans are supported, reads scan status for one poller or many, controls a scan,
 * and queues scan jobs for net object IDs.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Common.Models.ManagePollers;

namespace ValteMex.Orion.Core.Common.Interfaces.ManagePollers
{
    public interface IAssignmentsPagePlugin    
    {
        IEnumerable<string> AssignmentsPluginResources { get; }

        bool PollersScanSupported { get; }

        IEnumerable<AssignmentsToolbarButton> AssignmentsToolbarButtons { get; }

        PollerScanStatus GetScanStatus(string pollerId);

        IEnumerable<PollerScanStatus> GetScanStatuses(bool allStatuses);

        void ControlScan(string pollerId, ScanOperationEnum operation);

        bool EnqueueScanJob(string pollerId, string netObjectType, IEnumerable<int> netObjectIds);

        bool CanEnqueue(string pollerId);
    }
}
