/*
 * Reads the same three forwarding-table columns as the VLAN-aware Dot1d poller, but once and with
 * no VLAN, so the community or context is never switched. Support is decided by a single get-next
 * on the first column.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Results;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class Layer2Dot1dTpFdbNoVLANs : Layer2PollerBase
    {
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Public API declaration")]
        public const string PollerType = "N.Topology_Layer2.SNMP.Dot1dTpFdbNoVLANs";

        public Layer2Dot1dTpFdbNoVLANs() : base(PollerType) { }

        protected override NodeLayer2Result DoPoll()
        {
            NodeLayer2Result result = new NodeLayer2Result
                                          {
                                              Outcome = ResultState.Unknown
                                          };

            List<Layer2TopologyItem> l2Items = new List<Layer2TopologyItem>();

            // The null VLAN argument marks this as a single pass with no
            // SaveOriginalCommunityOrContext or InjectVlanInfo calls.
            GetL2Entries(ref l2Items, null, "1.3.6.1.2.1.17.4.3.1.2", "1.3.6.1.2.1.17.4.3.1.1", "1.3.6.1.2.1.17.4.3.1.3");

            result.Items = l2Items.ToArray();

            // An empty item list records error 4000 and leaves Outcome at Unknown.
            if (result.Items.Length > 0)
            {
                result.Outcome = ResultState.Success;
            }
            else
            {
                result.Error = new ResultError
                                   (4000, "No L2 entries were collected from device");
            }

            return result;
        }

        protected override InventoryPollerResult DoInventory()
        {
            try
            {
                var oidToPoll = SnmpHelper.CorrectMissingDotInOID("1.3.6.1.2.1.17.4.3.1.2");

                var siblings = GetNextOids(new List<string> { oidToPoll });

                // Support needs exactly one returned OID, and it must begin with the corrected
                // column OID under a case-insensitive ordinal comparison. A get-next that leaves
                // the column fails this test.
                if (siblings.Count == 1 && siblings[0].OID.StartsWith(oidToPoll, StringComparison.OrdinalIgnoreCase))
                {
                    return InventoryPollerResult.SupportedResult;
                }
                return InventoryPollerResult.NotSupportedResult;
            }
            catch (SnmpResponseException expSnmp)
            {
                // Error 31002 means not supported. All other SNMP errors propagate.
                if (expSnmp.ErrorNumber == 31002u)
                    return InventoryPollerResult.NotSupportedResult;

                throw;
            }
        }
    }
}
