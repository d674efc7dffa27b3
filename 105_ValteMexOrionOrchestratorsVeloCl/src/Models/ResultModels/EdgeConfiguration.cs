/*
 * JSON model mapping the "enterprise" object of an edge configuration reply.
 */
using Newtonsoft.Json;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels
{
    public class EdgeConfiguration
    {
        [JsonProperty("enterprise")]
        public EdgeEnterprise Enterprise { get; set; }
    }
}
