/*
 * Collects VLANs from 3Com switches over SNMP. DoPollInternal walks the VLAN name column,
 * optionally keeping only valid IDs, and adds one Active item per row. Unless this is an inventory
 * poll, it then reads the state and local-port columns as a table and updates the matching items.
 * VlanInventoryOIDs lists the name and state columns, and IsValidVlanID bounds the IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Common.Models.Enums;
using ValteMex.Topology.Pollers.Results;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class Vlans3Com : VlansPollerBase
    {
        public const string PollerType = "N.Topology_Vlans.SNMP.3Com";

        private const string vlanNames = "1.3.6.1.4.1.43.45.1.2.23.1.2.1.1.1.2";
        private const string vlanStates = "1.3.6.1.4.1.43.45.1.2.23.1.2.1.2.1.5";
        private const string vlanLocalPorts = "1.3.6.1.4.1.43.45.1.2.23.1.2.1.2.1.9";

        public Vlans3Com()
            : base(PollerType)
        {
        }

        protected override string[] VlanInventoryOIDs { get { return new string[] { vlanNames, vlanStates }; } }

        protected override void DoPollInternal(List<VlanItem> resultList)
        {
            // pooling of VLAN names
            Func<COID, bool> snmpWalkResultsFilter = null;

            // Without CollectAll, rows whose index fails IsValidVlanID are filtered out during the
            // walk; with it, every row is kept.
            if (!PollerSettings.CollectAll)
            {
                snmpWalkResultsFilter = oid => IsValidVlanID(SnmpHelper.GetIndexFromOid(oid));
            }

            var vlanNameRowCOIDs = GetSubTree(SnmpHelper.CorrectMissingDotInOID(vlanNames), snmpWalkResultsFilter);

            // Each item takes its VLAN ID from the OID index and its name from the value; status
            // starts Active, and IfIndex and tag start null.
            resultList.AddRange(vlanNameRowCOIDs.Select(p => new VlanItem
            {
                VlanID = SnmpHelper.GetIndexFromOid(p),
                VlanName = p.Value,
                VlanStatus = VlanStatus.Active,
                VlanIfIndex = null,
                VlanTag = null
            }));

            // add optional status info
            if (PollerSettings.InventoryPoll)
            {
                // do not need this data (wasted traffic, just testing poll)
                return;
            }

            string[] polledOIDs = { vlanStates, vlanLocalPorts };
            var resultTable = GetTable(polledOIDs);

            // Three columns means the index column plus both requested columns came back;
            // otherwise items keep their defaults.
            if ((resultTable != null) && (resultTable.Length == 3))
            {
                for (int rowIdx = 0; rowIdx < resultTable[0].Length; rowIdx++)
                {
                    // The VLAN ID comes from the row's index cell, which is there even when the
                    // state cell is missing.
                    int vlanId = SnmpHelper.GetIndexFromOid(resultTable[0][rowIdx]);
                    // Table rows with no matching named VLAN are ignored.
                    VlanItem vlanItem = resultList.Find(p => p.VlanID == vlanId);

                    if (vlanItem != null)
                    {
                        // A state of 2 marks the VLAN NotOperational; any other value leaves it
                        // Active.
                        if ((resultTable[1][rowIdx] != null) && (resultTable[1][rowIdx].NumberValue == 2))
                        {
                            vlanItem.VlanStatus = VlanStatus.NotOperational;
                        }

                        // Only a positive local-port value is copied to VlanIfIndex.
                        if ((resultTable[2][rowIdx] != null) && (resultTable[2][rowIdx].NumberValue > 0))
                        {
                            vlanItem.VlanIfIndex = (int)resultTable[2][rowIdx].NumberValue;
                        }
                    }
                }
            }
        }

        public override bool IsValidVlanID(int vlanID)
        {
            // IDs 1 through 4094 pass; 0 and 4095 fail.
            return (vlanID > 0) && (vlanID < 4095);
        }
    }
}
