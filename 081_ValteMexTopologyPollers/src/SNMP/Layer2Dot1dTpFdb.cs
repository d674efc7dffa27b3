/*
 * Gathers layer 2 forwarding entries for each VLAN listed in the poller settings. For each VLAN it
 * switches the SNMP community or context, then reads three columns of one table into a single
 * list. Support detection is delegated to the base class's VLAN-aware check on one column OID.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Topology.Pollers.Results;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class Layer2Dot1dTpFdb: Layer2PollerBase
    {
       [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Public API declaration")]
       public const string PollerType = "N.Topology_Layer2.SNMP.Dot1dTpFdb";

       public Layer2Dot1dTpFdb() :base(PollerType) { }

        protected override NodeLayer2Result DoPoll()
        {
            NodeLayer2Result result = new NodeLayer2Result
                                          {
                                              Outcome = ResultState.Unknown
                                          };

            List<Layer2TopologyItem> l2Items = new List<Layer2TopologyItem>();

            string macOid = "1.3.6.1.2.1.17.4.3.1.1";

            // Saved once before the loop, ahead of every InjectVlanInfo call.
            SaveOriginalCommunityOrContext();
            foreach (int vlanId in PollerSettings.VlanIDs)
            {
                // restore poll context in case MAC poller is run for multiple vlans
                InjectVlanInfo(vlanId);
                // Appends this VLAN's entries to the same list across all iterations. The MAC
                // column is the middle OID argument.
                GetL2Entries(ref l2Items, vlanId, "1.3.6.1.2.1.17.4.3.1.2", macOid, "1.3.6.1.2.1.17.4.3.1.3");
            }

            result.Items = l2Items.ToArray();

            // An empty list records error 4000 with Outcome left Unknown. This includes the case
            // where VlanIDs holds no entries.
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
            // Support is probed on the first column OID passed to GetL2Entries, using the settings
            // held by the base class.
            return DetectOIDSupportForVLANs("1.3.6.1.2.1.17.4.3.1.2", InventorySettings);
        }
    }
}
