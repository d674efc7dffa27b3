/*
 * Groups the given nodes by the first entry of each node's sorted discovery roles, then sets
 * Masked on a leading share of every group, sized from a fixed 75 percent of that group's node
 * count.
 */
using System.Collections.Generic;
using ValteMex.NTM.MapModel.DataAbstractionLayer;

namespace ValteMex.NTM.Client.Helpers
{
    internal class EvalFilteringHelper
    {
        private const int Percentage = 75;

        public void DefineMaskedPerRole(List<NodeData> nodes)
        {
            var deviceTypeDictionary = new Dictionary<int, List<NodeData>>();
            
            foreach (var node in nodes)
            {
                var deviceType = (int)node.DiscoveryResult.SortRoles()[0];

                if (!deviceTypeDictionary.ContainsKey(deviceType))
                {
                    deviceTypeDictionary.Add(deviceType, new List<NodeData>());
                }
                deviceTypeDictionary[deviceType].Add(node);
            }

            foreach (var deviceType in deviceTypeDictionary.Keys)
            {
                int i = 0;
                // Integer division rounds down: a group of 8 gives 6, and a group of 1 gives 0.
                int nodesNumberPerRole = deviceTypeDictionary[deviceType].Count * Percentage / 100;
                foreach (var node in deviceTypeDictionary[deviceType])
                {
                    // The check runs before marking, so a limit of 6 marks 5 nodes in list order,
                    // and a limit of 0 or 1 marks none.
                    if (i + 1 >= nodesNumberPerRole)
                    {
                        break;
                    }
                    node.Masked = true;
                    i++;
                }
            }
        }
    }
}
