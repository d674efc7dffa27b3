/*
 * JSON model reading an edge address from the "cidrIp" field.
 */
using Newtonsoft.Json;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels
{
    public class EdgeAddressing
    {
        [JsonProperty("cidrIp")]
        public string CidrIp { get; set; }
    }
}
