/*
 * Polls the IP-to-physical address table (ipNetToMedia) and checks whether a device supports it.
 * DoPoll reads four columns with GetTable and builds one Layer3TopologyItem per row. It reports
 * success only when at least one item was built. DoInventory probes the table's first column and
 * reports supported or not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class Layer3IpNetToMedia : TopologyPollerBase
    {
        public const string PollerType = @"N.Topology_Layer3.SNMP.ipNetToMedia";
        protected TopologyInventorySettings InventorySettings { get; set; }
        
        public override PollerDescription Description
        {
            get
            {
                return new PollerDescription()
                {
                    PollerType = PollerType,
                    ResultType = typeof(NodeLayer3Result).Name
                };
            }
        }

        protected override PollerResultBase CreateResultInstance()
        {
            return new NodeLayer3Result();
        }

        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            LogPoll();
            // The result starts as Failure and is switched to Success below only when at least one
            // item exists.
            var pollResult = new NodeLayer3Result() { Outcome = ResultState.Failure };

            var results = GetTable(new[] {
                OIDs.Topology.Layer3.ipNetToMediaIfIndex,
                OIDs.Topology.Layer3.ipNetToMediaPhysAddress,
                OIDs.Topology.Layer3.ipNetToMediaNetAddress,
                OIDs.Topology.Layer3.ipNetToMediaType
            });

            pollResult.Items = new Layer3TopologyItem[results[0].Length];
            if (results.Length > 0)
            {
                for (int i = 0; i < results[0].Length; i++)
                {
                    pollResult.Items[i] = new Layer3TopologyItem()
                    {
                        IfIndex = results[1][i] != null ? Convert.ToInt32(results[1][i].NumberValue) : 0,
                        MacAddress = results[2][i] != null ? results[2][i].HexValue : string.Empty,
                        IpAddress = results[3][i] != null ? results[3][i].Value : string.Empty,
                        Type = results[4][i] != null ? Convert.ToInt32(results[4][i].NumberValue) : 0
                    };
                }
            }
            if (pollResult.Items.Length > 0)
            {
                pollResult.Outcome = ResultState.Success;
            }
            else { pollResult.Error = new ResultError(4000, $"No L3 entries were collected from device"); }


            return pollResult;
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            InventorySettings = SettingsHelper.ValidateInventorySettings<TopologyInventorySettings>(inventorySettings);

            try
            {
                // A get-next on the ifIndex column returns the next OIDs after it. The table
                // counts as supported only if one of them still lies under that column's prefix;
                // an OID outside the prefix means the column has no rows.
                var intRouteTable = GetNextOids(new List<string> { OIDs.Topology.Layer3.ipNetToMediaIfIndex });
                if (intRouteTable.Any(oid => oid.OID.StartsWith(OIDs.Topology.Layer3.ipNetToMediaIfIndex)))
                {
                    return InventoryPollerResult.SupportedResult;
                }
            }
            catch (SnmpResponseException snmpEx) when (snmpEx.ErrorNumber == (uint)SnmpErrorCodes.NoSuchObject)
            {
                return InventoryPollerResult.NotSupportedResult;
            }
            return InventoryPollerResult.NotSupportedResult;
        }
    }
}
