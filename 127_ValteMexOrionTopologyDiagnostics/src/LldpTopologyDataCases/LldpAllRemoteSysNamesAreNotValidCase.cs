/*
 * Reports true when every record's remote system name is flagged invalid; because All is used, an
 * empty sequence also yields true.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.LldpTopologyDataCases
{
    public class LldpAllRemoteSysNamesAreNotValidCase : ICase<IEnumerable<LldpTopologyDataRecord>>
    {
        public bool Evaluate(IEnumerable<LldpTopologyDataRecord> data)
        {
            return data.All(r => !r.IsRemoteSysNameValid);
        }
    }
}
