using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace ValteMex.Packaging.Contract.Build
{
	/// <summary>
	/// Plug-in that knows some manifest sections: gives their schema (reader and schema name) and
	/// loads them from the manifest's top-level elements.
	/// </summary>
	public interface IManifestSectionLoader
	{
		Tuple<XmlReader, string> CreateManifestSchemaReader();

		IEnumerable<IManifestSection> LoadManifestSections(IEnumerable<XElement> manifestSectionXmlElements);
	}
}
