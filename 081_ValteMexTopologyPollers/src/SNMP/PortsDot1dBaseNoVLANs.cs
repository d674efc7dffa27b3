/*
 * Reads PortID-to-IfIndex mappings in one pass with no VLAN id. Ports3Com and
 * PortsDot1qVlanEgressPorts run this first to get their base list. DoInventory checks that the
 * same column answers.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Results;
using System.Linq;
using VlanPortType = ValteMex.Topology.Common.Models.Enums.VlanPortType;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class PortsDot1dBaseNoVLANs : PortsPollerBase
    {
        public new const string PollerType = "N.Topology_PortsMap.SNMP.Dot1dBaseNoVLANs";

        public PortsDot1dBaseNoVLANs() :
            base("N.Topology_PortsMap.SNMP.Dot1dBaseNoVLANs")
        {
        }

        protected override NodePortsMapResult DoPoll()
        {
            NodePortsMapResult _result = new NodePortsMapResult { Outcome = ResultState.Fail };

            var mappingList = new List<PortInterfaceMapItem>();

            // Passes a null VLAN id and makes no InjectVlanInfo call, so the session is used
            // unchanged.
            this.GetPortMappings(ref mappingList, null,
              "1.3.6.1.2.1.17.1.4.1.2",
                  "1.3.6.1.2.1.17.1.4.1.1");

            _result.Map = mappingList.ToArray();

            // An empty map counts as failure with error 4000. The pollers that depend on this list
            // return that error.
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
            try
            {
                var dot1dOid = SnmpHelper.CorrectMissingDotInOID("1.3.6.1.2.1.17.1.4.1.2");
                var oids = new List<string> { dot1dOid };

                // Supported only when the next OID returned lies under the requested one, so the
                // column has at least one row. Error 31002 means not supported, and other response
                // errors propagate.
                var response = GetNextOids(oids);

                // if we get same index as we sent than device supports this OID
                if(response.Count == 1
                    && response[0].OID.StartsWith(dot1dOid, StringComparison.OrdinalIgnoreCase))
                {
                    return InventoryPollerResult.SupportedResult;
                }

                return InventoryPollerResult.NotSupportedResult;
            }
            catch (SnmpResponseException ex)
            {
                if (ex.ErrorNumber == 31002u)
                {
                    return InventoryPollerResult.NotSupportedResult;
                }

                throw;
            }
        }
    }
}
