/*
 * Builds one package file per manifest. BuildPackages finds manifest-section loaders and part
 * builders in the plugin assemblies, then substitutes build-time variables into each manifest's
 * raw text. It parses and loads the result and hands it to a PackageBuilder that writes into the
 * output directory. The plugin assemblies are fetched once, when the manager is constructed, and
 * every BuildPackages call reuses them.
 */
namespace ValteMex.Packaging.Core.Build
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Security.Cryptography.X509Certificates;
    using System.Xml.Linq;
    using ValteMex.Packaging.Contract;
    using ValteMex.Packaging.Contract.Build;
    using ValteMex.Packaging.Contract.Plugins;

    using Core.Plugins;

    /// <summary>
    /// Builder of the packages.
    /// </summary>
    public class PackageBuilderManager
    {
        private readonly IEnumerable<Assembly> pluginAssemblies;

        /// <summary>
        /// Initializes new instance of the builder.
        /// </summary>
        public PackageBuilderManager(Func<IEnumerable<Assembly>> pluginAssembliesProvider)
        {
            // The provider is invoked only here, once per manager instance.
            pluginAssemblies = pluginAssembliesProvider();
        }

        /// <summary>
        /// Builds the packages.
        /// </summary>
        /// <param name="outputDirectory">Directory containing the packages to be build.</param>
        /// <param name="dataSourceDirectory">Directory containing data only for this package.</param>
        /// <param name="filesNamesProvider"></param>
        /// <param name="certificate"></param>
        public void BuildPackages(string outputDirectory, string dataSourceDirectory, Func<IEnumerable<Tuple<string, Maybe<string>>>> filesNamesProvider, Maybe<X509Certificate> certificate, IDictionary<string, string> variables)
        {
            // Plugin lookups run once per call and are shared by all manifests in it.
            var availableSections = PluginManager<ManifestSectionLoaderAttribute, IManifestSectionLoader>.CreateFromAssemblies(pluginAssemblies);
            var availableBuilders = PluginManager<PackagePartBuilderAttribute, IPackagePartBuilder>.CreateFromAssemblies(pluginAssemblies);
            // Creates the output directory if it is absent; an existing directory is left as is.
            Directory.CreateDirectory(outputDirectory);

            // The same provider substitutes variables into the manifest text and is passed to
            // Build, so both steps see one variable set.
            var provider = VariableProvider.Create('#', variables);

            // Each tuple pairs a manifest file path with an optional output file name. An
            // exception from any manifest stops the loop and leaves packages already written in
            // place.
            foreach (var (manifestFile, maybeFileName) in filesNamesProvider())
            {
                var loader = new ManifestLoader(availableSections.Plugins);
                var manifestContent = File.ReadAllText(manifestFile);
                // Substitution runs on the raw text before XML parsing, so the replaced values
                // must still leave well-formed XML.
                XDocument resolvedManifest = XDocument.Parse(provider.Replace(manifestContent));
                var manifest = loader.LoadFromXml(resolvedManifest);

                string outputPath;
                if (maybeFileName.HasValue)
                {
                    var fileName = maybeFileName.Value;
                    outputPath = Path.Combine(outputDirectory, fileName);
                }
                else
                {
                    // The default name is the id, a dot, the version and the package extension. An
                    // id printing as Sample.Tools with a version printing as 1.2.0 gives
                    // Sample.Tools.1.2.0 followed by the extension.
                    var fileName = manifest.PackageInfo.PackageId + "." + manifest.PackageInfo.Version + Core.Constants.PackageExtension;
                    outputPath = Path.Combine(outputDirectory, fileName);
                }

                var builder = new PackageBuilder(availableBuilders.Plugins, certificate);
                // FileMode.Create overwrites an existing file of the same name.
                using (FileStream outputFileStream = File.Open(outputPath, FileMode.Create, FileAccess.ReadWrite))
                {
                    builder.Build(manifest, dataSourceDirectory, outputFileStream, provider);
                }
            }
        }
    }
}
