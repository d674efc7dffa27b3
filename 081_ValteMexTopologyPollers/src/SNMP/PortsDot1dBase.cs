/*
 * Collects PortID-to-IfIndex mappings one VLAN at a time and gives each a port type. DoPoll reads
 * a trunk table once. Then, for each configured VLAN id, it injects that VLAN into the session and
 * reads the mappings. The trunk flags are applied to every collected item afterwards, and an empty
 * result is reported as error 4000.
 */
using ValteMex.Net.SNMP;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Common.Models.Enums;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;
using System.Collections.Generic;
using System.Linq;
using VlanPortType = ValteMex.Topology.Common.Models.Enums.VlanPortType;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class PortsDot1dBase : PortsPollerBase
    {
        public new const string PollerType = "N.Topology_PortsMap.SNMP.Dot1dBase";

        public PortsDot1dBase() :
            base("N.Topology_PortsMap.SNMP.Dot1dBase")
        {
        }

        protected override NodePortsMapResult DoPoll()
        {
            NodePortsMapResult _result = new NodePortsMapResult { Outcome = ResultState.Fail };

            var mappingList = new List<PortInterfaceMapItem>();
            // This runs before SaveOriginalCommunityOrContext and the per-VLAN injection, so the
            // query uses the session as it was on entry.
            var vlanIdTrunkmap = this.GetCiscoVlanTrunkInterfaces();

            this.SaveOriginalCommunityOrContext();
            foreach (var vlanId in this.PollerSettings.VlanIDs)
            {
                this.InjectVlanInfo(vlanId);
                this.GetPortMappings(ref mappingList, vlanId,
                    "1.3.6.1.2.1.17.1.4.1.2",
                    "1.3.6.1.2.1.17.1.4.1.1");
            }

            // Interfaces missing from the trunk table get Unknown. That includes every interface
            // when the table read failed.
            foreach (var item in mappingList)
            {
                if (vlanIdTrunkmap.ContainsKey(item.IfIndex))
                {
                    item.PortType = vlanIdTrunkmap[item.IfIndex]
                        ? VlanPortType.Tagged
                        : VlanPortType.Untagged;
                }
                else
                {
                    item.PortType = VlanPortType.Unknown;
                }
            }

            _result.Map = mappingList.ToArray();

            if (_result.Map.Length != 0)
            {
                _result.Outcome = ResultState.Success;
            }
            else
            {
                _result.Error = new ResultError(4000u, "No PortID to IfIndex mappings were collected from device");
            }

            return _result;
        }

        protected override InventoryPollerResult DoInventory()
        {
            return DetectOIDSupportForVLANs("1.3.6.1.2.1.17.1.4.1.2", this.InventorySettings);
        }

        /// <summary>
        /// Array 0 supplies the row OID, parsed as the interface index, and arrays 1 and 2 hold the
        /// two columns. An interface is trunk when column 1 is 1 or 5, or when it is 3 or 4 and
        /// column 2 is 1. For example, 4 with 2 gives false, which becomes Untagged. A table
        /// response error leaves the dictionary empty.
        /// </summary>
        private Dictionary<int, bool> GetCiscoVlanTrunkInterfaces()
        {
            var result = new Dictionary<int, bool>();

            try
            {
                var oids = new[] { "1.3.6.1.4.1.9.9.46.1.6.1.1.13", "1.3.6.1.4.1.9.9.46.1.6.1.1.14" };

                var table = this.GetTable(oids);

                if (table != null && table.Length == 3)
                {
                    for (var i = 0; i < table[0].Length; i++)
                    {
                        var port2Index = table[1][i].NumberValue;
                        var status = table[2][i].NumberValue;

                        var isTrunk = (port2Index == 1) || (port2Index == 5) || ((port2Index == 3 || port2Index == 4) && status == 1);

                        result.Add(int.Parse(table[0][i].OID), isTrunk);
                    }
                }
            }
            catch (SnmpTableResponseException)
            {
            }

            return result;
        }
    }
}
