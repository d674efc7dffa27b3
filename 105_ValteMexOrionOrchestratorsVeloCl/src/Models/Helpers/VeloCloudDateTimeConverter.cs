/*
 * Extends the ISO date converter so that any JSON value whose text starts with "0000" is read as
 * null instead of going to the base parser.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.Helpers
{
  public class VeloCloudDateTimeConverter : IsoDateTimeConverter
  {
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      // A null token value makes the comparison false, so it falls through to the base. For
      // example, "0000-00-00 00:00:00" returns null.
      if (reader.Value?.ToString().StartsWith("0000") == true)
      {
        return null;
      }
      else
      {
        return base.ReadJson(reader, objectType, existingValue, serializer);
      }
    }
  }
}
