/*
 * Reads an enterprise's numeric id and logical id from JSON.
 */
using Newtonsoft.Json;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels
{
  public class EnterpriseDetailsModel
  {
    [JsonProperty("id")]
    public int Id { get; set; }

    /// <summary>
    /// AllowNull makes Json.NET throw when the key is missing, but it accepts an explicit null.
    /// </summary>
    [JsonProperty("logicalId", Required = Required.AllowNull)]
    public string LogicalId { get; set; }
  }
}
