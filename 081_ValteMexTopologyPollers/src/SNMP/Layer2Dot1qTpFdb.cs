/*
 * Same per-VLAN collection as the Dot1d forwarding poller, applied to a different table. The
 * community or context is switched for each VLAN ID in the settings, three columns are read into
 * one shared list, and support is checked through the base class on the first column.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Topology.Pollers.Results;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class Layer2Dot1qTpFdb : Layer2PollerBase
    {
       [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Public API declaration")]
        public const string PollerType = "N.Topology_Layer2.SNMP.Dot1qTpFdb";
        public Layer2Dot1qTpFdb() :
            base(PollerType) { }

        protected override NodeLayer2Result DoPoll()
        {
            NodeLayer2Result result = new NodeLayer2Result
                                          {
                                              Outcome = ResultState.Unknown
                                          };

            List<Layer2TopologyItem> l2Items = new List<Layer2TopologyItem>();

            string macOid = "1.3.6.1.2.1.17.7.1.2.2.1.1";

            // Saved once before any VLAN is injected into the poll.
            SaveOriginalCommunityOrContext();
            foreach (int vlanId in PollerSettings.VlanIDs)
            {
                // restore poll context in case MAC poller is run for multiple vlans
                InjectVlanInfo(vlanId);
                // Entries from every VLAN accumulate in l2Items through the ref parameter. The MAC
                // column is the middle OID argument.
                GetL2Entries(ref l2Items, vlanId, "1.3.6.1.2.1.17.7.1.2.2.1.2", macOid, "1.3.6.1.2.1.17.7.1.2.2.1.3");
            }
            
            result.Items = l2Items.ToArray();

            // No entries, including an empty VlanIDs list, gives error 4000 with Outcome still
            // Unknown.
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
            // Probes the first column passed to GetL2Entries, using the inventory settings held by
            // the base class.
            return DetectOIDSupportForVLANs("1.3.6.1.2.1.17.7.1.2.2.1.2", InventorySettings);
        }
    }
}
