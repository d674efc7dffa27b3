using ValteMex.Packaging.Contract.Plugins;
using ValteMex.Packaging.Core.ManifestSections.Metadata;
using ValteMex.Packaging.Core.ManifestSections.Obsolete;

// The packaging plug-ins of this assembly, found by PluginManager through these attributes.
[assembly: ManifestSectionLoader(typeof(MetadataExtensionPlugin))]
[assembly: ManifestSectionLoader(typeof(ObsoleteExtensionPlugin))]
[assembly: PackagePartBuilder(typeof(ObsoleteExtensionPlugin))]
