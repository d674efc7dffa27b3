/*
 * Declares a parser that builds one OrionModule from the XML file at a path.
 */
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public interface IOrionModuleXmlParser
	{
		OrionModule Parse(string filePath);
	}
}
