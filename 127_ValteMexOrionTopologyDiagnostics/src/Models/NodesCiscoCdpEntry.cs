/*
 * Holds a node ID with the IP address and device ID of one CDP entry, each labeled for display
 * through the Display attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace ValteMex.Orion.TopologyDiagnostics.Models
{
    public class NodesCiscoCdpEntry
    {
        [Display(Name = "Node Id")]
        public int NodeId { get; set; }
        [Display(Name = "IP Address")]
        public string IpAddress { get; set; }
        [Display(Name = "Device Id")]
        public string DeviceId { get; set; }
    }
}
