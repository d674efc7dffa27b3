/*
 * Holds one page of enterprise events from JSON. Data lists the events, and MetaData carries the
 * page limit and whether more events follow. Each event keeps its type, category, severity, text
 * fields, user, edge name and segment.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels
{
  public class EnterpriseEventResult
  {
    [JsonProperty("metaData")]
    public EnterpriseEventMetadataModel MetaData { get; set; }

    [JsonProperty("data")]
    public IList<EnterpriseEventModel> Data { get; set; }
  }

  public class EnterpriseEventModel
  {
    [JsonProperty("id")]
    public int Id { get; set; }

    /// <summary>
    /// EventTime is a non-nullable DateTime, so a missing key leaves it at DateTime.MinValue.
    /// </summary>
    [JsonProperty("eventTime")]
    public System.DateTime EventTime { get; set; }

    /// <summary>
    /// The JSON key "event" maps to EventType.
    /// </summary>
    [JsonProperty("event")]
    public string EventType { get; set; }

    [JsonProperty("category")]
    public string Category { get; set; }

    [JsonProperty("severity")]
    public string Severity { get; set; }

    [JsonProperty("message")]
    public string Message { get; set; }

    [JsonProperty("detail")]
    public string Detail { get; set; }

    [JsonProperty("enterpriseUsername")]
    public string EnterpriseUsername { get; set; }

    [JsonProperty("edgeName")]
    public string EdgeName { get; set; }

    /// <summary>
    /// It is typed as object, so Json.NET stores whatever token arrives without converting it to a
    /// string.
    /// </summary>
    [JsonProperty("segmentName")]
    public object SegmentName { get; set; }
  }

  public class EnterpriseEventMetadataModel
  {
    [JsonProperty("limit")]
    public int Limit { get; set; }

    /// <summary>
    /// True when the server reports further events beyond this page.
    /// </summary>
    [JsonProperty("more")]
    public bool More { get; set; }
  }
}
