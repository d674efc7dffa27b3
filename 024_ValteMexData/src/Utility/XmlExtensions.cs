/*
 * Helpers for reading XElement data: attribute lookups with defaults, a boolean reader, a check of
 * the element's local name, and child lookups resolved in the element's default namespace.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ValteMex.Data.Utility
{
    static class XmlExtensions
    {
        /// <summary>
        /// Unlike Attribute, this treats an attribute that is present but empty or whitespace the
        /// same as a missing one and returns the default.
        /// </summary>
        public static string ExplicitAttribute(this XElement element, string attributeName, string defaultValue = null)
        {
            string attrValue = Attribute(element, attributeName, defaultValue);
            if (string.IsNullOrWhiteSpace(attrValue))
                return defaultValue;
            return attrValue;
        }

        public static string Attribute(this XElement element, string attributeName, string defaultValue = null)
        {
            var attr = element.Attribute(attributeName);
            return attr == null ? defaultValue : attr.Value;
        }

        public static bool GetBool(this XElement element, string attributeName, bool defaultValue = false)
        {
            var attr = element.Attribute(attributeName);
            if (attr == null || string.IsNullOrWhiteSpace(attr.Value))
                return defaultValue;
            bool result;
            // bool.TryParse accepts only "true" or "false", ignoring case and surrounding
            // whitespace; any other text gives false, not defaultValue, so "yes" yields false even
            // when defaultValue is true.
            bool.TryParse(attr.Value, out result);
            return result;
        }

        public static void Verify(this XElement element, string expected)
        {
            // Only the local name is compared, ordinally and case-sensitively, so the element's
            // namespace does not affect the check.
            if (!element.Name.LocalName.Equals(expected))
                throw new ArgumentException(
                    string.Format(
                        "Expected '{0}' element, but received '{1}' element", expected, element.Name));
        }

        public static XElement GetElement(this XElement element, string name)
        {
            // The name is qualified with the element's default namespace, so unprefixed children
            // in a namespaced document are found; null is returned when no child matches.
            return element.Element(element.GetDefaultNamespace() + name);
        }

        public static IEnumerable<XElement> GetElements(this XElement element, string name)
        {
            return element.Elements(element.GetDefaultNamespace() + name);
        }
    }
}
