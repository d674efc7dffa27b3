/*
 * Reads a peer's display name and the logical id of its device from JSON.
 */
using Newtonsoft.Json;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels
{
  public class SdWanPeerModel
  {
    [JsonProperty("peerName")]
    public string PeerName { get; set; }

    [JsonProperty("deviceLogicalId")] 
    public string DeviceLogicalId { get; set; }
  }
}
