/*
 * Stores VersionRange values as a single JSON string. Writing emits the range's ToString text and
 * writes nothing for other values. Reading loads whatever token is present, takes its string text
 * and parses it with VersionRange.FromString, so the two formats must stay in step.
 */
using System;

using JetBrains.Annotations;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ValteMex.ReleaseManagement.Model.JsonConverters
{
    [UsedImplicitly]
    public class VersionRangeConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is VersionRange versionRange)
            {
                serializer.Serialize(writer, versionRange.ToString());
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var fromJsonToken = JToken.Load(reader)
                .ToString();

            return VersionRange.FromString(fromJsonToken);
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(VersionRange);
        }
    }
}
