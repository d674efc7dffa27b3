/*
 * JSON model mapping the "lan" object of device settings data.
 */
using Newtonsoft.Json;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels
{
	public class EdgeData
	{
        [JsonProperty("lan")]
        public EdgeLan Lan { get; set; }
	}
}
