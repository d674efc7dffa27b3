/*
 * Holds an error response with a request id and error details, and tells whether the response
 * carries a usable error message.
 */
using Newtonsoft.Json;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels
{
  public class ErrorModel
  {
    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("error")]
    public ErrorDetails Error { get; set; }

    /// <summary>
    /// Returns false when Error is null or its message is empty. A code alone does not count as
    /// valid.
    /// </summary>
    public bool IsValid()
    {
      return string.IsNullOrEmpty(Error?.Message) == false;
    }

    public class ErrorDetails
    {
      [JsonProperty("code")]
      public long Code { get; set; }

      [JsonProperty("message")]
      public string Message { get; set; }
    }
  }
}
