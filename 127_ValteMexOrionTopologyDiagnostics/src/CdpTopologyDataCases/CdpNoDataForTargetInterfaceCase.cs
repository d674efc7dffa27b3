/*
 * Returns true when any CDP record matches the target by node IP or target IP but has an empty
 * device port or no interface index; empty data gives false.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.CdpTopologyDataCases
{
    public class CdpNoDataForTargetInterfaceCase : ICase<IEnumerable<CdpTopologyDataRecord>>
    {
        public bool Evaluate(IEnumerable<CdpTopologyDataRecord> data)
        {
            return data.Any(r =>
                (r.IsMatchByTargetNodeIpAddress || r.IsMatchTargetIpAddress) &&
                (string.IsNullOrEmpty(r.DevicePort) || !r.IfIndex.HasValue));
        }
    }
}
