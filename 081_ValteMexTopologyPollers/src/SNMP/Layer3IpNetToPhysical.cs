/*
 * Checks whether a device exposes the ipNetToPhysical table and reports NodeLayer3Result as this
 * poller's result type. DoInventory probes the table OID with a get-next request and reports
 * supported only when a returned OID falls under the table prefix.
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
    public class Layer3IpNetToPhysical : TopologyPollerBase
    {
        public const string PollerType = @"N.Topology_Layer3.SNMP.ipNetToPhysical";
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
            // The poll logs and then returns a new result without reading any table.
            LogPoll();

            return new NodeLayer3Result();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            InventorySettings = SettingsHelper.ValidateInventorySettings<TopologyInventorySettings>(inventorySettings);

            try
            {
                // A get-next from the table OID returns the first row OID if the table has
                // entries. A returned OID outside the table prefix means the table is empty or
                // absent.
                var intRouteTable = GetNextOids(new List<string> {OIDs.Topology.Layer3.ipNetToPhysicalTable});
                if (intRouteTable.Any(oid => oid.OID.StartsWith(OIDs.Topology.Layer3.ipNetToPhysicalTable)))					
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
