/*
 * Describes one peer path as a status string plus source and destination endpoints. Each endpoint
 * names its link and device by logical id and display name, all read from JSON.
 */
using Newtonsoft.Json;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels
{
  public class PeerPathDetails
  {
    [JsonProperty("status")]
    public string Status { get; set; }

    /// <summary>
    /// Both endpoint objects are null when their keys are absent.
    /// </summary>
    [JsonProperty("source")]
    public PeerPathEndpointDetails Source { get; set; }

    [JsonProperty("destination")]
    public PeerPathEndpointDetails Destination { get; set; }

  }

  public class PeerPathEndpointDetails
  {
    [JsonProperty("linkLogicalId")]
    public string LinkLogicalId { get; set; }

    [JsonProperty("linkName")]
    public string LinkName { get; set; }

    [JsonProperty("deviceLogicalId")]
    public string DeviceLogicalId { get; set; }

    [JsonProperty("deviceName")]
    public string DeviceName { get; set; }
  }
}
