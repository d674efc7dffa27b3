/*
 * Declares a parser that builds one OrionModule from XML read through an XmlReader.
 */
using System.Xml;

using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface IModuleXmlContentParser
	{
		OrionModule Parse(XmlReader reader);
	}
}
