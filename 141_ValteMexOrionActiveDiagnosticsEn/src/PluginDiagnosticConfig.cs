using System;
using System.Xml.Serialization;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    /// <summary>
    /// Config for plugin class.
    /// </summary>
    [Serializable]
    public abstract class PluginDiagnosticConfig
    {
        /// <summary>
        /// The name of the plugin.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }
    }
}
