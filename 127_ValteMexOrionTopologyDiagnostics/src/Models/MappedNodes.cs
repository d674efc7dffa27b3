/*
 * Holds a string of source mapped node IDs, a layer type, a last update time and an outdated
 * marker kept as a string; Json.NET reads and writes LayerType under the name Layer_Type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace ValteMex.Orion.TopologyDiagnostics.Models
{
    public class MappedNodes
    {
        [Display(Name = "Source Mapped Node Ids")]
        public string SourceMappedNodeIds { get; set; }
        [Display(Name = "Layer Type")]
        [JsonProperty(PropertyName = "Layer_Type")]
        public string LayerType { get; set; }
        [Display(Name = "Last update time")]
        public DateTime LastUpdated { get; set; }
        [Display(Name = "Outdated")]
        public string Outdated { get; set; }
    }
}
