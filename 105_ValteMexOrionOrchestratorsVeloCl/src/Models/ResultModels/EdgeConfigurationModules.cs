/*
 * JSON model exposing the "deviceSettings" module, whose data holds the edge LAN settings.
 */
using Newtonsoft.Json;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels
{
    public class EdgeConfigurationModules
    {
        [JsonProperty("deviceSettings")]
        public DeviceSettings DeviceSettings { get; set; }
    }
}
