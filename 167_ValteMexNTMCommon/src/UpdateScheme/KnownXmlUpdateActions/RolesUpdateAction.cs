/*
 * Rebuilds the Roles document from the priorities NodeRolesPriorityManager loaded at startup, not
 * from the target's own contents. It inserts HyperVHost and HyperVGuest after VmWareGuest, appends
 * Shadow if it is absent, and always appends NetworkSegment. Existing weights are kept where
 * possible and raised only to stay strictly increasing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using ValteMex.NTM.Common.Enums;

namespace ValteMex.NTM.Common.UpdateScheme.KnownXmlUpdateActions
{
    public class RolesUpdateAction : IXmlUpdateAction
    {
        public string Name { get { return "RolesUpgrade"; } }

        public void Update(XmlDocument target)
        {
            var currentRoles = NodeRolesPriorityManager.PriorityList;
            int nextIndex = Int32.MinValue;
            var resultingList = new SortedList<int, NodeRole>();
            foreach (var pair in currentRoles)
            {
                // Example: {1: A, 2: VmWareGuest, 3: B} becomes A 1, VmWareGuest 2, HyperVHost 3,
                // HyperVGuest 4, B 5, then Shadow 6 and NetworkSegment 7.
                nextIndex = Math.Max(pair.Key, nextIndex + 1);
                resultingList.Add(nextIndex, pair.Value);
                if (pair.Value == NodeRole.VmWareGuest)
                {
                    nextIndex++;
                    resultingList.Add(nextIndex, NodeRole.HyperVHost);
                    nextIndex++;
                    resultingList.Add(nextIndex, NodeRole.HyperVGuest);
                }
            }

            if (!resultingList.ContainsValue(NodeRole.Shadow))
            {
                nextIndex++;
                resultingList.Add(nextIndex, NodeRole.Shadow);
            }
            nextIndex++;
            resultingList.Add(nextIndex, NodeRole.NetworkSegment);
            UpdateInternal(target, resultingList);
        }

        private void UpdateInternal(XmlDocument target, SortedList<int, NodeRole> resultingList)
        {
            var root = target.SelectSingleNode("Roles");
            // Drops every child and attribute of the Roles root before writing the sorted roles
            // back. A document without that root throws here.
            root.RemoveAll();
            foreach (var item in resultingList)
            {
                root.AppendChild(BuildNode(target, item));
            }
        }

        private XmlNode BuildNode(XmlDocument target, KeyValuePair<int, NodeRole> item)
        {
            var result = target.CreateNode(XmlNodeType.Element, "role", string.Empty) as XmlElement;
            result.SetAttribute("name", item.Value.ToString());
            // Invariant culture keeps the weight as plain digits for int.Parse when the file is
            // read back.
            result.SetAttribute("weight", item.Key.ToString(CultureInfo.InvariantCulture));
            return result;
        }
    }
}
