/*
 * Runs the same crossed-record test as the L2-and-L3 case, except that every one-sided row in the
 * qualifying node-pair group must be L2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.Models;

namespace ValteMex.Orion.TopologyDiagnostics.ConnectionInterfacesTopologyDataCases
{
    public class L2CrossedRecordsExistCase: BaseCrossedRecordsExistCase
    {
        public override bool Evaluate(IEnumerable<TopologyConnection> data)
        {
        	return data
				.Where(OnlyOneInterfaceAssigned)
	            .GroupBy(t => new
	            {
		            t.SourceNode,
		            t.MappedNode
	            })
	            .Any(g => g.Any(t => t.SourceInterfaceID == null)
		                   && g.Any(t => t.MappedInterfaceID == null)
		                   && g.All(t => "L2".Equals(t.LayerType, StringComparison.OrdinalIgnoreCase)));
		}
    }
}
