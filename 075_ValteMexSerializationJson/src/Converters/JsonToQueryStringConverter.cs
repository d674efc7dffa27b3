using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ValteMex.Serialization.Json.Converters
{
    public static class JsonToQueryStringConverter
    {
        public static string Convert(string jsonString)
        {
            return Convert(JToken.Parse(jsonString));
        }

        public static string Convert(JToken json)
        {
            return string.Join("&", ConvertJsonToQueryStringRecursive(json));
        }

        private static IEnumerable<string> ConvertJsonToQueryStringRecursive(JToken json)
        {
            switch (json.Type)
            {
                case JTokenType.Object:
                    // Each property yields one "name=value" pair per leaf beneath it, so nested
                    // objects repeat the parent name; property names are not escaped.
                    return json.Children<JProperty>()
                        .SelectMany(ConvertJsonToQueryStringRecursive, (child, nested) => $"{child.Name}={nested}");
                case JTokenType.Array:
                    return json.Children()
                        .SelectMany(ConvertJsonToQueryStringRecursive, (child, nested) => $"[]={nested}");
                default:
                    // Only leaf values are escaped, by their ToString text.
                    return new[] { Uri.EscapeDataString(json.ToString()) };
            }
        }
    }
}
