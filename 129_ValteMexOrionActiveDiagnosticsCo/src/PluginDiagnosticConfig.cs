/*
 * Abstract base for plugin configurations serialized to XML, with Name written as an attribute.
 */
using System;
using System.Xml.Serialization;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    [Serializable]
    public abstract class PluginDiagnosticConfig
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }
    }
}
