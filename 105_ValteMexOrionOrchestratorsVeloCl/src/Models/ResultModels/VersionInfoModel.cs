/*
 * Holds the version, build and API version strings from JSON as raw text, without parsing.
 */
using Newtonsoft.Json;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels
{
  public class VersionInfoModel
  {
    [JsonProperty("version")]
    public string Version { get; set; }

    [JsonProperty("build")]
    public string Build { get; set; }

    [JsonProperty("apiVersion")]
    public string ApiVersion { get; set; }
  }
}
