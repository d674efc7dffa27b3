/*
 * A string enum converter that tolerates unknown values. When the base reader throws
 * JsonSerializationException, such as for an unrecognized name, it returns the enum's 0 value
 * instead, for example Undetected for DbVersions. Writing is unchanged.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.ReleaseManagement.Model.JsonConverters
{
    public class StringEnumConverterExt : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch (JsonSerializationException)
            {
                return (Enum)(Activator.CreateInstance(objectType));
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            base.WriteJson(writer, value, serializer);
        }
    }
}
