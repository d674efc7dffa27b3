/*
 * Derives VLAN views from the map's VlanMap: a distinct, ID-ordered list of VLANs, and the node
 * IDs carrying a given VLAN. Two VLAN items count as the same when their IDs match and their names
 * match case-insensitively under the current culture. ContainsVlan applies that identity rule, and
 * GetUniqueVlanItems uses it to remove duplicates.
 */
using System.Collections.Generic;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using System.Linq;
using ValteMex.Topology.Pollers.Results;
using ValteMex.NTM.Data.Models.Topology;
using System;

namespace ValteMex.NTM.Client.Controller
{
    public class VlanController
    {
        #region fields

        private MapData _mapData;

        #endregion

        #region ctor

        public VlanController(MapData data)
        {
            _mapData = data;
        }

        #endregion

        #region public properties

        public MapData MapEntity { get => _mapData; set => _mapData = value; }

        #endregion

        #region private methods

        private bool AreVlanNamesTheSame(VlanItem vlan1, VlanItem vlan2)
        {
            // A null name becomes empty, so a null name and an empty name count as the same.
            string vlanName1 = vlan1.VlanName ?? string.Empty;
            string vlanName2 = vlan2.VlanName ?? string.Empty;

            return vlanName1.Equals(vlanName2, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion

        #region public methods

        public List<int> GetNodeIdsForVlan(List<VlanEntry> vlanEntryList, VlanItem vlan)
        {
            List<int> nodeIDsForVlan = new List<int>();

            foreach (var entry in vlanEntryList)
            {
                foreach (var item in entry.Vlans)
                {
                    // The Contains guard stops duplicates when several entries share a NodeId. For
                    // example, node 5 listed twice with 10 "Voice" and 10 "VOICE" yields only [5].
                    if (item.VlanID == vlan.VlanID
                        && AreVlanNamesTheSame(item, vlan)
                        && !nodeIDsForVlan.Contains(entry.NodeId))
                    {
                        nodeIDsForVlan.Add(entry.NodeId);
                        // Once the entry's node is recorded, the rest of its VLANs need no check.
                        break;
                    } 
                } 
            }

            return nodeIDsForVlan;
        }

        public bool ContainsVlan(VlanItem itemToCheck, List<VlanItem> vlanList)
        {
            // This is a linear scan, which makes GetUniqueVlanItems quadratic in the number of
            // VLAN items.
            foreach (VlanItem vlanElem in vlanList)
            {
                if (vlanElem.VlanID == itemToCheck.VlanID && AreVlanNamesTheSame(vlanElem, itemToCheck))
                {
                    return true;
                }
            }
            return false;
        }

        public List<VlanItem> GetUniqueVlanItems()
        {
            List<VlanItem> uniqueVlanItems = new List<VlanItem>();

            foreach (var entry in _mapData.VlanMap)
            {
                foreach (var item in entry.Vlans)
                {
                    // The first occurrence is kept, so its name casing is the one returned.
                    if (!ContainsVlan(item, uniqueVlanItems))
                    {
                        uniqueVlanItems.Add(item);
                    }
                }
            }


            // OrderBy is stable, so items with the same ID but different names keep their
            // discovery order.
            return uniqueVlanItems.OrderBy(i => i.VlanID).ToList();
        }

        #endregion
    }
}
