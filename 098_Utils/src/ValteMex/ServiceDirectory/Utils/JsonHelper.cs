/*
 * Serializes and deserializes JSON with Newtonsoft.Json through one shared settings object. The
 * settings use the invariant culture, omit members with default values on write, and populate
 * missing members from default-value attributes on read. They write System.Version as a string and
 * read untyped objects as Dictionary<string, object> instead of JObject. The TextReader and
 * TextWriter overloads build a serializer per call from these settings, and the string overloads
 * go through JsonConvert.
 */
namespace ValteMex.ServiceDirectory.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Linq;

    public static class JsonHelper
    {
        private class DictionaryAndObjectConverter : CustomCreationConverter<Dictionary<string, object>>
        {
            public override Dictionary<string, object> Create(Type objectType)
            {
                return new Dictionary<string, object>();
            }

            public override bool CanConvert(Type objectType)
            {
                // Claiming object as well makes this converter handle every member or value typed
                // object, which is how untyped JSON objects become dictionaries. The dictionary's
                // own values are typed object too, so nested objects go the same way.
                return objectType == typeof(Object) || base.CanConvert(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JsonToken token = reader.TokenType;
                // Only objects and null go to the base converter, which creates and fills a new
                // dictionary or returns null. Arrays and primitive values are read by the
                // serializer without a target type.
                if (token == JsonToken.StartObject || token == JsonToken.Null)
                {
                    return base.ReadJson(reader, objectType, existingValue, serializer);
                }

                return serializer.Deserialize(reader);
            }
        }

        private static readonly JsonSerializerSettings JsonSerializerSettings = new JsonSerializerSettings
                                                                                {
                                                                                    Culture = CultureInfo.InvariantCulture,
                                                                                    DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate,
                                                                                    Converters =
                                                                                        {
                                                                                            new DictionaryAndObjectConverter(),
                                                                                            new VersionConverter()
                                                                                        }
                                                                                };

        public static void ToJson<T>(T source, TextWriter target)
        {
            JsonSerializer serializer = JsonSerializer.Create(JsonSerializerSettings);
            serializer.Serialize(target, source, typeof(T));
        }

        public static T FromJson<T>(TextReader source)
        {
            // Disposing the JsonTextReader also closes the source reader, because its CloseInput
            // option is left at the default of true.
            using (JsonTextReader reader = new JsonTextReader(source))
            {
                JsonSerializer serializer = JsonSerializer.Create(JsonSerializerSettings);
                return serializer.Deserialize<T>(reader);
            }
        }

        public static string ToJson<T>(T source)
        {
            return JsonConvert.SerializeObject(source, typeof(T), JsonSerializerSettings);
        }

        public static T FromJson<T>(string source)
        {
            return JsonConvert.DeserializeObject<T>(source, JsonSerializerSettings);
        }
    }
}
