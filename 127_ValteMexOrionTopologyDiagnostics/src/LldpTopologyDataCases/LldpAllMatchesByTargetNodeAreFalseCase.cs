/*
 * Reports true when no record matched the target node by remote IP address, by system name or by
 * the target node's IP address list; because All is used, an empty sequence also yields true.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.LldpTopologyDataCases
{
    public class LldpAllMatchesByTargetNodeAreFalseCase : ICase<IEnumerable<LldpTopologyDataRecord>>
    {
        public bool Evaluate(IEnumerable<LldpTopologyDataRecord> data)
        {
            return data.All(r => !r.IsMatchTargetNodeByRemoteIpAddress && !r.IsMatchTargetNodeBySysName && !r.IsMatchTargetNodeIpAddressesByRemoteIpAddress);
        }
    }
}
