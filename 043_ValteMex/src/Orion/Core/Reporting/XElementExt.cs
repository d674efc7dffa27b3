/*
 * Extension helpers that return the value of the first child element or attribute with a given
 * name, or a default (null unless given) when none exists.
 */
using System.Xml.Linq;

namespace ValteMex.Orion.Core.Reporting
{
    public static class XElementExt
    {
        public static string GetElementValue(this XElement element, string name, string defaultValue = null)
        {
            var firstOrDefault = element.Element(name);
            // An element's Value joins the text of all its descendants, so a child with nested
            // markup returns its text only.
            return firstOrDefault != null ? firstOrDefault.Value : defaultValue;
        }

        public static string GetAttributeValue(this XElement element, string name, string defaultValue = null)
        {
            var firstOrDefault = element.Attribute(name);
            return firstOrDefault != null ? firstOrDefault.Value : defaultValue;
        }

    }
}
