/*
 * JSON model mapping the reply's "data" object to EdgeData.
 */
using Newtonsoft.Json;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels
{
    public class DeviceSettings
    {
        [JsonProperty("data")]
        public EdgeData Data { get; set; }
    }
}
