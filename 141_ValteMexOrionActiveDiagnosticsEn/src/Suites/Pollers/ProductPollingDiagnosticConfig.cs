/*
 * Extends PluginDiagnosticConfig with two element limits, one per engine and one per install,
 * serialized as XML attributes, and a SwisQuery serialized as a child element.
 */
using ValteMex.Orion.ActiveDiagnostics.Common;
using System;
using System.Xml.Serialization;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.Pollers
{
	[Serializable]
	public class ProductPollingDiagnosticConfig : Common.PluginDiagnosticConfig
	{
		[XmlAttribute("MaxElementsPerEngine")]
		public int MaxElementsPerEngine { get; set; }

		[XmlAttribute("MaxElementsPerInstall")]
		public int MaxElementsPerInstall { get; set; }

		[XmlElement("SwisQuery")]
		public string SwisQuery { get; set; }
	}
}
