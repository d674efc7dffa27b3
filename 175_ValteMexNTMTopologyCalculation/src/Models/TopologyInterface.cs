/*
 * Groups the interface entries found at one IP address.
 */
using System.Collections.Generic;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    public class TopologyInterface
    {
        public string IPAddress { get; set; }

        public List<TopologyInterfaceEntry> Entries { get; set; }

        /// <summary>
        /// Entries has no default, so it must be set before ToString, which reads Entries.Count.
        /// </summary>
        public override string ToString()
        {
            return $"IPAddress: {IPAddress}; Interfaces: {Entries.Count}";
        }
    }
}
