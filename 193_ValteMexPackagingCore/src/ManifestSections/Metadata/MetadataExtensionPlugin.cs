/*
 * Supplies the schema for the metadata manifest section and turns that section's XML element into
 * a MetadataSection. CreateManifestSchemaReader returns a reader over an embedded schema resource
 * together with its target namespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ValteMex.Packaging.Contract.Build;
using ValteMex.Packaging.Core.ManifestSections.Metadata;
using ValteMex.Packaging.Core.Properties;

namespace ValteMex.Packaging.Core.ManifestSections.Metadata
{
	public class MetadataExtensionPlugin: IManifestSectionLoader
	{
		public Tuple<XmlReader, string> CreateManifestSchemaReader()
		{
			const string targetNamespace = "MetadataSectionSchema.xsd";
			return Tuple.Create<XmlReader, string>(new XmlTextReader(Resources.MetadataSectionSchema, XmlNodeType.Document, null), targetNamespace);
		}

		public IEnumerable<IManifestSection> LoadManifestSections(IEnumerable<XElement> manifestSectionXmlElements)
		{
			XmlCleanSerializer<MetadataSection> serializer = XmlCleanSerializer<MetadataSection>.CreateForOrionNamespaces();
			// Single throws when no element, or more than one, has the local name "metadata".
			// Because this method is an iterator, that exception surfaces only when the caller
			// enumerates the result.
			XElement manifestSectionXmlElement = manifestSectionXmlElements.Where(item => item.Name.LocalName == "metadata").Single();
			MetadataSection manifestSection = serializer.Deserialize(manifestSectionXmlElement);
			yield return manifestSection;
		}
	}
}
