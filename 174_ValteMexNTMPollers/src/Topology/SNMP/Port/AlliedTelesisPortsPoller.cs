/*
 * Builds a port-to-interface map for Allied Telesis switches by joining the generic dot1dBase port
 * map with a vendor per-port VLAN column. Ports present in both get that VLAN id. Dot1d entries
 * whose port or interface is not yet mapped are then appended without a VLAN. DoInventory reports
 * support only when both the bridge port column and the vendor VLAN column return at least one
 * entry.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Topology.Common.Models.Enums;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Orion.Core.Pollers.Topology.SNMP;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;

using COID = ValteMex.Net.SNMP.COID;

namespace ValteMex.NTM.Pollers.Topology.SNMP.Port
{
    public class AlliedTelesisPortsPoller : PortsPollerBase
    {
        public const string PollerType = "N.Topology_PortsMap.SNMP.AlliedTelesis";

        public AlliedTelesisPortsPoller()
            : base("N.Topology_PortsMap.SNMP.AlliedTelesis")
        {
        }

        protected override NodePortsMapResult DoPoll()
        {
            var result = new NodePortsMapResult { Outcome = ResultState.Fail };

            // If the generic port map fails, its error is returned with a Fail outcome before any
            // vendor OID is queried.
            var portMapResult = (NodePortsMapResult) new PortsDot1dBaseNoVLANs().DoPoll(Globals, Settings, PollerSettings, Credentials);

            if (portMapResult.Outcome != ResultState.Success)
            {
                result.Error = portMapResult.Error;
                return result;
            }

            var dot1DMap = portMapResult.Map;
            var finalMappings = new List<PortInterfaceMapItem>();

            string[] _oidNames =
				{
					"1.3.6.1.4.1.207.8.17.8.1.1.7",
                   "1.3.6.1.4.1.207.8.17.8.1.1.6",
				};

			var _result = GetTable(_oidNames);

            // The walk is keyed by each OID's index, which is the port number. ToDictionary throws
            // if two entries share an index.
            foreach (var vlanPort in GetSubTree(SnmpHelper.CorrectMissingDotInOID("1.3.6.1.4.1.207.8.17.3.2.1.1")).ToDictionary(p => p.GetIndexFromOid(), p => p.Value))
            {
                // Walked ports that are absent from the dot1d map are dropped.
                var mappedPort = dot1DMap.FirstOrDefault(p => p.PortID == vlanPort.Key);
                if (mappedPort != null)
                {
                    int vlanId;
                    finalMappings.Add(new PortInterfaceMapItem
                        {
                            PortID=vlanPort.Key,
                            VlanID = int.TryParse(vlanPort.Value, out vlanId) && vlanId != 0 ? vlanId : null,
                            IfIndex = mappedPort.IfIndex
                        }
                    );
                }
            }

            // Appends only dot1d entries that share neither a port id nor an ifIndex with an entry
            // already added.
            finalMappings.AddRange(dot1DMap.Where(p => !finalMappings.Exists(q => q.PortID == p.PortID || q.IfIndex == p.IfIndex)));

            result.Map = finalMappings.ToArray();

            return result;
        }

        protected override InventoryPollerResult DoInventory()
        {
            try
            {
                var oid1 = SnmpHelper.CorrectMissingDotInOID("1.3.6.1.2.1.17.1.4.1.2");
                // GetNextOids returns the entry following each root. Each result starting with its
                // root therefore means that column holds at least one row.
                var oid2 = SnmpHelper.CorrectMissingDotInOID("1.3.6.1.4.1.207.8.17.3.2.1.1");
                // ATWS-VLAN-MIB::awsVLANPortVLANIndex
                var oids = GetNextOids(new List<string> (){oid1, oid2});

                if (oids.Count == 2 && oids[0].OID.StartsWith(oid1, System.StringComparison.OrdinalIgnoreCase) && oids[1].OID.StartsWith(oid2, System.StringComparison.OrdinalIgnoreCase))
                    return InventoryPollerResult.SupportedResult;
                else
                    return InventoryPollerResult.NotSupportedResult;
            }
            catch (SnmpResponseException ex)
            {
                // Other SNMP error numbers are rethrown to the caller.
                if (ex.ErrorNumber == 31002) // errorStatus = noSuchName
                    return InventoryPollerResult.NotSupportedResult;
                else
                    throw;
            }
        }
    }
}
