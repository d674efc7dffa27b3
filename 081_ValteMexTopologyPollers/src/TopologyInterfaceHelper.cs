using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Orchestrators.Meraki.Common;

namespace ValteMex.Topology.Pollers
{
    /// <summary>
    /// Maps the port names of the Meraki API (/devices/{serial}/lldpCdp) onto SNMP interface names
    /// through the Meraki settings' CdpLldpInterfacesMapping, keyed by device model; a name the
    /// model's table lacks is taken as the SNMP name itself.
    /// </summary>
    public class TopologyInterfaceHelper : ITopologyInterfaceHelper
    {
        private readonly IOrchestratorsMerakiSettings merakiSettings = OrchestratorsMerakiSettings.Instance;

        /// <summary>
        /// 0 when no interface of the device bears the SNMP name (compared ignoring case).
        /// </summary>
        public int FindInterfaceIndexForMeraki(string merakiInterfaceName, string merakiDeviceModel, IEnumerable<Topology.Common.Models.TopologyInterface> topologyInterfaces)
        {
            string snmpName = ToSnmpName(merakiInterfaceName, merakiDeviceModel);
            return topologyInterfaces
                .FirstOrDefault(i => string.Equals(i.InterfaceName, snmpName, StringComparison.OrdinalIgnoreCase))?.InterfaceIndex ?? 0;
        }

        /// <summary>
        /// The remote port is named after the remote device's model, whichever device reported it.
        /// </summary>
        public string FindRemoteDevicePortForMeraki(string merakiRemotePort, string merakiRemoteDeviceModel, string merakiSourceDeviceModel)
        {
            return ToSnmpName(merakiRemotePort, merakiRemoteDeviceModel);
        }

        private string ToSnmpName(string merakiName, string model)
        {
            if (merakiName != null && model != null
                && merakiSettings.CdpLldpInterfacesMapping.TryGetValue(model, out var names)
                && names.TryGetValue(merakiName, out var snmpName))
            {
                return snmpName;
            }

            return merakiName;
        }
    }
}
