using System;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ValteMex.Serialization.Json.Converters
{
    /// <summary>
    /// Extension to Newtonsoft.Json allowing to serialize/deserialize IP addresses
    /// </summary>
    public class IPAddressConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(IPAddress);
        }

        /// <summary>
        /// Serializes IP address
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var ip = (IPAddress) value;
            writer.WriteValue(ip.ToString());
        }
        
        /// <summary>
        /// Deserializes IP address
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A null property is written as a JSON null, which reads back as null.
            if (reader.TokenType == JsonToken.Null)
                return null;

            return IPAddress.Parse(JToken.Load(reader).Value<string>());
        }
    }
}
