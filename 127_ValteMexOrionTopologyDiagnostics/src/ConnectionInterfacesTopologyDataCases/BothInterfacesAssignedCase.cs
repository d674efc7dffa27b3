/*
 * Passes only when every connection row has both a source and a mapped interface ID; an empty
 * input passes, because All returns true for no elements.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.Models;

namespace ValteMex.Orion.TopologyDiagnostics.ConnectionInterfacesTopologyDataCases
{
    public class BothInterfacesAssignedCase : BaseCrossedRecordsExistCase
    {
        public override bool Evaluate(IEnumerable<TopologyConnection> input)
        {
			return input.All(BothInterfacesAssigned);
		}
	}
}
