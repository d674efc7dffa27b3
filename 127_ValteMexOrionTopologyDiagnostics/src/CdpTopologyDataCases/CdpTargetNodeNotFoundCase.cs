/*
 * True when no CDP record matches the target by node IP or target IP; because All is true on empty
 * input, having no records also reports not found.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.CdpTopologyDataCases
{
    public class CdpTargetNodeNotFoundCase : ICase<IEnumerable<CdpTopologyDataRecord>>
    {
        public bool Evaluate(IEnumerable<CdpTopologyDataRecord> data)
        {
            return data.All(r => !r.IsMatchByTargetNodeIpAddress && !r.IsMatchTargetIpAddress);
        }
    }
}
