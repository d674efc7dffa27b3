/*
 * Detects crossed records by keeping rows with exactly one interface ID and grouping them by
 * source and mapped node. It passes when a group holds a row missing its source ID and a row
 * missing its mapped ID, with at least one L2 row and one L3 row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.Models;

namespace ValteMex.Orion.TopologyDiagnostics.ConnectionInterfacesTopologyDataCases
{
    public class L2AndL3CrossedRecordsExistCase: BaseCrossedRecordsExistCase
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
		                   && g.Any(t => "L2".Equals(t.LayerType, StringComparison.OrdinalIgnoreCase))
		                   && g.Any(t => "L3".Equals(t.LayerType, StringComparison.OrdinalIgnoreCase)));
		}
    }
}
