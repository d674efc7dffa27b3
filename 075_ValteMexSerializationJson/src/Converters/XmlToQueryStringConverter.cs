/*
 * Flattens an XML element into query-string text that begins with the root's local name and '&',
 * followed by escaped key=value pairs. At each level child elements come before the element's own
 * attributes, and nested names are joined in brackets; a root with no children or attributes
 * yields only its name and '&'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ValteMex.Serialization.Json.Converters
{
    public static class XmlToQueryStringConverter
    {
        public static string Convert(string xmlString)
        {
            return Convert(XElement.Parse(xmlString));
        }

        public static string Convert(XElement xml)
        {
            return $"{xml.Name.LocalName}&" + string.Join("&", ConvertXmlToQueryStringRecursive(xml));
        }

        private static IEnumerable<string> ConvertXmlToQueryStringRecursive(XElement xml, string parentKey = null)
        {
            return xml.Elements()
                .SelectMany(element =>
                {
                    // An element with child elements recurses with its key as prefix; otherwise
                    // its Value gives the pair, so <a><b><c>1</c></b></a> yields key b[c] with
                    // value 1, the whole key then escaped.
                    return element.Elements().Any() ?
                                ConvertXmlToQueryStringRecursive(element, GetElementKey(parentKey, element.Name.LocalName)) :
                                new string[] { Uri.EscapeDataString(GetElementKey(parentKey, element.Name.LocalName)) + "=" + Uri.EscapeDataString(element.Value) };
                })
                .Concat(xml.Attributes().Select(attribute => Uri.EscapeDataString(GetElementKey(parentKey, attribute.Name.LocalName)) + "=" + Uri.EscapeDataString(attribute.Value)))
                .ToArray();
        }

        private static string GetElementKey(string parentKey, string elementName)
        {
            return parentKey != null ? $"{parentKey}[{elementName}]" : elementName;
        }
    }
}
