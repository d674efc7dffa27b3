/*
 * Reads a plugins XML file into areas. The root plugins element gives one order to every area,
 * each enabled area element becomes a PluginsArea, and its enabled plugin elements supply assembly
 * paths. A load or parse failure is logged, and the areas collected before it are returned.
 */
namespace ValteMex.Orion.Core.Common.Catalogs
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    internal static class PluginsXmlFileHelper
    {
        private static readonly Logging.Log _log = new Logging.Log();

        private const string XML_ELEMENT_PLUGINS = "plugins";
        private const string XML_ELEMENT_AREA = "area";
        private const string XML_ATTR_DISABLED = "disabled";
        private const string XML_ATTR_NAME = "name";
        private const string XML_ELEMENT_PLUGIN = "plugin";
        private const string XML_ATTR_ASSEMBLY_PATH = "assemblyPath";
        private const string XML_ATTR_ORDER = "order";

        internal static IEnumerable<PluginsArea> ParseXmlFile(string file)
        {
            var result = new List<PluginsArea>();
            try
            {
                var doc = XDocument.Load(file);
                // doc.Element only matches the root element, so a root with another name yields an
                // empty list.
                var plugins = doc.Element(XML_ELEMENT_PLUGINS);
                if (plugins == null || IsDisabled(plugins))
                {
                    return result;
                }

                var pluginsOrderAttribute = plugins.Attribute(XML_ATTR_ORDER);
                // A missing or non-integer order sorts last: no order attribute gives
                // int.MaxValue, while order="2" gives 2.
                var order = (pluginsOrderAttribute != null && int.TryParse(pluginsOrderAttribute.Value, out var i)) ? i : int.MaxValue;

                foreach (var area in plugins.Elements(XML_ELEMENT_AREA))
                {
                    if (IsDisabled(area)) continue;

                    // A missing name or assemblyPath attribute throws here, which ends parsing of
                    // the whole file, not just this element.
                    var newPluginsArea = new PluginsArea { Name = area.Attribute(XML_ATTR_NAME).Value, Order = order };
                    foreach (var plugin in area.Elements(XML_ELEMENT_PLUGIN))
                    {
                        if (IsDisabled(plugin)) continue;

                        var p = new Plugin { AssemblyPath = plugin.Attribute(XML_ATTR_ASSEMBLY_PATH).Value };
                        newPluginsArea.Plugins.Add(p);
                    }

                    result.Add(newPluginsArea);
                }
            }
            catch (System.Exception ex)
            {
                _log.Error(string.Format("Can't parse plugins file: {0}", file), ex);
            }

            return result;
        }

        private static bool IsDisabled(System.Xml.Linq.XElement elem)
        {
            bool disabled = false;
            var attr = elem.Attribute(XML_ATTR_DISABLED);
            // Only a parseable true disables: disabled="yes" or no attribute leaves the element
            // enabled.
            if (attr != null && bool.TryParse(attr.Value, out disabled))
            {
                return disabled;
            }

            return false;
        }
    }
}
