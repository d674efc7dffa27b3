/*
 * Helpers for reading XML that tolerate absent parts: child element and attribute text with a
 * fallback default, and conversion of an element's attributes into ContextValue name-value pairs.
 */
namespace ValteMex.Orion.Core.Reporting.Extensions
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Xml.Linq;
    using System.Xml.Serialization;

    using ValteMex.Reporting;
    using ValteMex.Reporting.Models.Calculation;
    using ValteMex.Reporting.Models.Charts;
    using ValteMex.Reporting.Models.Data;
    using ValteMex.Reporting.Models.Presentation;
    using ValteMex.Reporting.Models.Selection;
    using ValteMex.Reporting.Models.Styles;
    using ValteMex.Reporting.Models.Tables;
    using ValteMex.Reporting.Models.WebResource;

	public static class XElementExt
    {
        public static string GetElementValue(this XElement element, string name, string defaultValue = null)
        {
            var nameElement = element.Element(name);
            // The default applies only when the child is missing, so an empty child returns "".
            // Value is the concatenated text of the element and all its descendants.
            var ret = (nameElement != null)
                ? nameElement.Value
                : defaultValue;

            return ret;
        }

        public static string GetAttributeValue(this XElement element, string name, string defaultValue = null)
        {
            var nameElement = element.Attribute(name);
            var ret = (nameElement != null)
                ? nameElement.Value
                : defaultValue;

            return ret;
        }

        public static ContextValue[] AsContextValues(this XElement element)
        {
            // A null element gives an empty array. Otherwise each attribute maps, in document
            // order, to a pair named by its local name, so <x a="1"/> gives Name a, Value 1.
            return element == null
                ? new ContextValue[0]
                : element.Attributes().Select(x => new ContextValue { Name = x.Name.LocalName, Value = x.Value }).ToArray();
        }
    }
}
