/*
 * Groups and filters map nodes by one property of their discovery record, chosen at run time
 * through reflection. The text of the NodeFilterName value must match a public property name of
 * DiscoveredNodeEntry. GetDistinctGroups yields one representative node per distinct value.
 * GetNodesByGroup takes such a value and returns the nodes whose value matches it.
 */
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.MapModel.DAL;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ValteMex.NTM.Client.Helpers
{
    public static class FilterHelper
    {
        public static IEnumerable<NodeData> GetDistinctGroups(this MapData mapData, NodeFilterName nodeFilterName)
        {
            Type reflect = typeof(DiscoveredNodeEntry);
            // A filter name with no matching property gives null here, which is reported as a
            // NullReferenceException before any node is read.
            PropertyInfo prop = reflect.GetProperty(nodeFilterName.ToString());
            if (prop == null)
            {
                throw new NullReferenceException("property");
            }
            if (mapData.Nodes.Count > 0)
            {
                // The value is upper-cased for grouping, so "Cisco" and "CISCO" form one group,
                // and that group's first node stands for it. Sorting then uses the
                // representative's value without changing its case. The query is deferred, so it
                // runs again each time the result is enumerated.
                return
                    from nodeData in mapData.Nodes
                    group nodeData by prop.GetValue(nodeData.DiscoveryResult, null).ToString().ToUpper() into g
                    select g.First() into Group
                    orderby prop.GetValue(Group.DiscoveryResult, null).ToString()
                    select Group;
            }
            return Enumerable.Empty<NodeData>();
        }

        public static IEnumerable<NodeData> GetNodesByGroup(MapData mapData, NodeFilterName nodeFilterName, string groupName)
        {
            Type reflect = typeof(DiscoveredNodeEntry);
            PropertyInfo prop = reflect.GetProperty(nodeFilterName.ToString());
            if (prop == null)
            {
                throw new NullReferenceException("property");
            }
            if (mapData.Nodes.Count > 0)
            {
                return
                    from nodeData in mapData.Nodes
                    where prop.GetValue(nodeData.DiscoveryResult, null).ToString().Equals(groupName, StringComparison.InvariantCultureIgnoreCase)
                    orderby nodeData.DiscoveryResult.DisplayName
                    select nodeData;
            }
            return Enumerable.Empty<NodeData>();

        }

    }
}
