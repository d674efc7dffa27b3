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

        private static IEnumerable<string> ConvertJsonToQueryStringRecursive(JToken json, string prefix = null)
        {
            switch (json.Type)
            {
                case JTokenType.Object:
                    // Each property yields one "name=value" pair per leaf beneath it, with nested
                    // names in brackets after the parent name; property names are escaped.
                    return json.Children<JProperty>()
                        .SelectMany(child => ConvertJsonToQueryStringRecursive(child.Value, prefix == null
                            ? Uri.EscapeDataString(child.Name)
                            : $"{prefix}[{Uri.EscapeDataString(child.Name)}]"));
                case JTokenType.Array:
                    return json.Children()
                        .SelectMany(child => ConvertJsonToQueryStringRecursive(child, prefix + "[]"));
                default:
                    // Only leaf values are escaped, by their ToString text; a bare top-level value
                    // has no name.
                    var value = Uri.EscapeDataString(json.ToString());
                    return new[] { prefix == null ? value : $"{prefix}={value}" };
            }
        }
    }
}
