/*
 * Recognises manifest sections that are declared obsolete by ObsoleteManifestSectionAttribute on
 * assemblies loaded in the current AppDomain, and rejects packages that still use them. The
 * constructor gathers those section names once. CreateManifestSchemaReader clones a template
 * element of the embedded schema once per name so such manifests still validate.
 * LoadManifestSections wraps each matching element in an ObsoleteSection, and AppendPackageParts
 * throws when the built manifest contains any of these names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using ValteMex.Logging;
using ValteMex.Packaging.Contract.Build;
using ValteMex.Packaging.Contract.Plugins;
using ValteMex.Packaging.Core.Properties;

namespace ValteMex.Packaging.Core.ManifestSections.Obsolete
{
	class ObsoleteExtensionPlugin : IManifestSectionLoader, IPackagePartBuilder
	{
		private static readonly Log Log = new Log();
		private readonly HashSet<string> obsoleteManifestSectionNames = new HashSet<string>();

		public ObsoleteExtensionPlugin()
		{
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            // Only assemblies already loaded when the plugin is constructed contribute names; the
            // HashSet collapses a section name that several assemblies declare.
            obsoleteManifestSectionNames = assemblies.SelectMany(TryLoadObsoleteManifestSectionAttributes).Select(attr => attr.SectionName).ToHashSet();

			if (Log.IsDebugEnabled)
			{
				obsoleteManifestSectionNames.ForEach(x => Log.DebugFormat("Obsolete section name: {0}", x));
			}
		}

		public Tuple<XmlReader, string> CreateManifestSchemaReader()
		{
			const string targetNamespace = "ObsoleteSectionSchema.xsd";

			XElement schemaElement;
			XmlNamespaceManager nsmgr;
			XElement elementInfo;

			using (XmlTextReader reader = new XmlTextReader(Resources.ObsoleteSectionSchema, XmlNodeType.Document, null))
			{
				reader.MoveToContent();
				schemaElement = XElement.Load(reader);
				nsmgr = new XmlNamespaceManager(reader.NameTable);
				nsmgr.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
				elementInfo = schemaElement.XPathSelectElement("./xs:element", nsmgr);
			}

			// The first xs:element is detached and used only as a pattern. Each copy gets one
			// obsolete name, and the template itself is not kept in the schema.
			elementInfo.Remove();
			foreach (var obsoleteManifestSectionName in obsoleteManifestSectionNames)
			{
				var newElementInfo = new XElement(elementInfo);
				newElementInfo.Attribute("name").Value = obsoleteManifestSectionName;
				schemaElement.Add(newElementInfo);
			}
			return Tuple.Create(schemaElement.CreateReader(), targetNamespace);
		}

		public IEnumerable<IManifestSection> LoadManifestSections(IEnumerable<XElement> manifestSectionXmlElements)
		{
			return manifestSectionXmlElements.Where(manifestSectionXmlElement => obsoleteManifestSectionNames.Contains(manifestSectionXmlElement.Name.LocalName))
				.Select(obsoleteSectionXmlElement => new ObsoleteSection(obsoleteSectionXmlElement.Name.LocalName));
		}

		private static IEnumerable<ObsoleteManifestSectionAttribute> TryLoadObsoleteManifestSectionAttributes(Assembly assembly)
		{
			// An assembly whose attributes cannot be read is logged and contributes no names, so
			// construction still completes.
			try
			{
				return assembly.GetCustomAttributes(typeof(ObsoleteManifestSectionAttribute), true).Cast<ObsoleteManifestSectionAttribute>();
			}
			catch (Exception ex)
			{
				Log.Warn("Plugin assembly loading failed: " + assembly, ex);
				return Enumerable.Empty<ObsoleteManifestSectionAttribute>();
			}
		}

		public void AppendPackageParts(PackageBuildContext context)
		{
			// Joining the matches and testing the joined string means one or more obsolete
			// sections trigger the exception, which lists them comma-separated, e.g. "a, b".
			IEnumerable<string> foundObsoleteSections = context.Manifest.ManifestSections.Select(section => section.Name).Where(obsoleteManifestSectionNames.Contains);

			var obsoleteSections = string.Join(", ", foundObsoleteSections);
			if (!string.IsNullOrWhiteSpace(obsoleteSections))
			{
				throw new NotSupportedException($"Manifest contains sections not supported anymore: {obsoleteSections}");
			}
		}
	}

	internal class ObsoleteSection : IManifestSection
	{
		public string Name { get; }

		public ObsoleteSection(string name)
		{
			ParameterCheck.IsNotNull(name, nameof(name));
			Name = name;
		}
	}
}
