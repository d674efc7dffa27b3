/*
 * Holds one layer-2 row linking a source node and a MAC address to a mapped node; both node IDs
 * are nullable, so either may be absent.
 */
using System.ComponentModel.DataAnnotations;

namespace ValteMex.Orion.TopologyDiagnostics.Models
{
    public class NodeL2Connection
    {
        [Display(Name = "Source Node Id")]
        public int? SourceNodeId { get; set; }
        [Display(Name = "MAC Address")]
        public string MacAddress { get; set; }
        [Display(Name = "Mapped Node Id")]
        public int? MappedNodeId { get; set; }
    }
}
