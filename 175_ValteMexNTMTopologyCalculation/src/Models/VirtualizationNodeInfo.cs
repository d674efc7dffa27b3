using System.Collections.Generic;
using ValteMex.NTM.Topology.Calculation.Features;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// A virtualization host or guest by its address, with the addresses of its guests.
    /// </summary>
    public class VirtualizationNodeInfo
    {
        public string IPAddress { get; set; }

        public VirtualizationDeviceType Type { get; set; }

        public List<string> GuestIPAddresses { get; set; }
    }
}
