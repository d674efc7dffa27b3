/*
 * Describes one topology link between a source node and a mapped node, both named as strings, with
 * nullable interface IDs on each side and the layer type of the link.
 */
using System.ComponentModel.DataAnnotations;

namespace ValteMex.Orion.TopologyDiagnostics.Models
{
    public class TopologyConnection
    {
        [Display(Name = "Source node")]
        public string SourceNode { get; set; }
        [Display(Name = "Source interface")]
        public int? SourceInterfaceID { get; set; }
        [Display(Name = "Mapped node")]
        public string MappedNode { get; set; }
        [Display(Name = "Mapped interface")]
        public int? MappedInterfaceID { get; set; }
        [Display(Name = "Layer type")]
        public string LayerType { get; set; }
    }
}
