/*
 * Reads a node's forwarding table from three fixed SNMP columns without any VLAN context. DoPoll
 * collects the rows through the base class's GetL2Entries, and DoInventory probes the port column
 * with a single GetNext.
 */
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Results;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class Layer2Dot1qTpFdbNoVLANs : Layer2PollerBase
    {
        public const string PollerType = "N.Topology_Layer2.SNMP.Dot1qTpFdbNoVLANs";

        public Layer2Dot1qTpFdbNoVLANs()
            : base(PollerType)
        {
        }

        protected override NodeLayer2Result DoPoll()
        {
            var result = new NodeLayer2Result() { Outcome = ResultState.Failed };

            var entries = new List<Layer2TopologyItem>();

            // The VLAN ID is null, so no collected item carries a VlanId, and the three OIDs are
            // passed as the port, MAC and status columns in that order.
            GetL2Entries(ref entries, null, "1.3.6.1.2.1.17.7.1.2.2.1.2", "1.3.6.1.2.1.17.7.1.2.2.1.1", "1.3.6.1.2.1.17.7.1.2.2.1.3");

            result.Items = entries.ToArray();

            // When no rows are collected, Outcome stays Failed and error 4000 is attached.
            if (result.Items.Length > 0)
            {
                result.Outcome = ResultState.OK;
            }
            else
                result.Error = new ResultError(4000u, "No L2 entries were collected from device");

            return result;
        }

        protected override InventoryPollerResult DoInventory()
        {
            try
            {
                var oids = SnmpHelper.CorrectMissingDotInOID("1.3.6.1.2.1.17.7.1.2.2.1.2");
                var result = base.GetNextOids(new List<string> { oids });

                // A single answer that is still under the requested prefix means the column holds
                // data, because a GetNext past the end of the column returns some other OID.
                if (result.Count == 1 && result[0].OID.StartsWith(oids, StringComparison.OrdinalIgnoreCase))
                    return InventoryPollerResult.SupportedResult;
                else
                    return InventoryPollerResult.NotSupportedResult;
            }
            catch (SnmpResponseException ex)
            {
                // Only error 31002 is read as unsupported, and every other SNMP error is rethrown.
                if (ex.ErrorNumber == 31002u)
                    return InventoryPollerResult.NotSupportedResult;
                else
                    throw;
            }
        }
    }
}
