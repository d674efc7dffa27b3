/*
 * After the inherited OnlyOneInterfaceAssigned filter, groups connections by source and mapped
 * node. Returns true if some group, all L3 by case-insensitive compare, has records missing a
 * source interface ID and records missing a mapped one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.TopologyDiagnostics.Models;

namespace ValteMex.Orion.TopologyDiagnostics.ConnectionInterfacesTopologyDataCases
{
    public class L3CrossedRecordsExistCase : BaseCrossedRecordsExistCase
    {
        public override bool Evaluate(IEnumerable<TopologyConnection> data)
        {
            return data.Where(OnlyOneInterfaceAssigned)
                .GroupBy(t => new { t.SourceNode, t.MappedNode })
                .Any(g => g.Any(t => !t.SourceInterfaceID.HasValue) && g.Any(t => !t.MappedInterfaceID.HasValue) &&
                          g.All(t => "L3".Equals(t.LayerType, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
