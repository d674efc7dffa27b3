/*
 * Finds which catalog differential packages are installed by reading the package state XML under
 * the configured install path and matching it against the catalog. The constructor resolves the
 * state file path once. DetectOpkgVersions turns each state entry into a package id and version.
 * DetectInstalledModules joins those with catalog packages whose installer file name, stripped of
 * its four-part version and .opkg suffix, gives the same name. Equality in that join comes from
 * PackageReferenceComparer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils;
using ValteMex.ReleaseManagement.Model;
using SystemInterface.IO;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class InstalledModulesOpkgDetector : IInstalledModulesOpkgDetector
    {
        /// <summary>
        /// Stays null when the configuration has no install path; DetectOpkgVersions checks this
        /// first and then returns no entries.
        /// </summary>
        private readonly string packagesDefinitionFilePath;
        private readonly IUnfilteredCatalogPackagesProvider packagesProvider;
        private readonly IFile file;
        private readonly ILogger logger;

        private const string PackageDefinitionPathRelativeToOrion = @"Packaging\Active\State.xml";
        /// <summary>
        /// Group 1 captures everything before the final four dot-number segments and the .opkg
        /// extension: for "Core.5.1.2.3.4.opkg", backtracking of the greedy (.*) leaves group 1 as
        /// "Core.5".
        /// </summary>
        private readonly Regex regex = new Regex("(.*)(\\.\\d+){4}\\.opkg", RegexOptions.Compiled);

        public InstalledModulesOpkgDetector(IOrionConfigurationProvider orionConfiguration, IUnfilteredCatalogPackagesProvider packagesProvider,
            IFile file, ILoggerFactory loggerFactory)
        {
            Require.NotNull(orionConfiguration, nameof(orionConfiguration));
            Require.NotNull(packagesProvider, nameof(packagesProvider));
            Require.NotNull(file, nameof(file));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.packagesProvider = packagesProvider;
            this.file = file;
            this.logger = loggerFactory.Create(this);

            if (orionConfiguration.TryGetInstallPath(out var installPath))
            {
                packagesDefinitionFilePath = Path.Combine(installPath, PackageDefinitionPathRelativeToOrion);
            }
        }

        public IReadOnlyList<OrionModule> DetectInstalledModules()
        {
            var allModules = packagesProvider.AllPackages
                .Where(x => x.Type == PackageType.DifferentialPackage);

            // Inner join: only state entries with a catalog package of equal name and version
            // survive, and each matching pair yields one module, so duplicate state entries give
            // duplicate modules.
            return DetectOpkgVersions()
                .Join(allModules,
                    x => x,
                    x => new PackageReference(GetPackageName(x), x.Version),
                    (pr, pm) => pm.ToOrionModule(),
                    PackageReferenceComparer.Instance)
                .ToList();
        }

        private IEnumerable<PackageReference> DetectOpkgVersions()
        {
            if (packagesDefinitionFilePath.IsNullOrEmpty())
            {
                return Enumerable.Empty<PackageReference>();
            }

            try
            {
                var stateXml = XDocument.Parse(file.ReadAllText(packagesDefinitionFilePath));
                var xmlns = stateXml.Root.Name.Namespace;
                // Descendants matches elements named root in the document root's namespace at any
                // depth. ToList forces parsing inside the try, so a bad entry is caught and logged
                // here instead of throwing later during the join.
                return stateXml.Descendants(xmlns + "root").Select(ParseOpkgVersionFromRootElement).ToList();
            }
            catch (Exception ex)
            {
                logger.Warn("Could not detect installed OPKGs. State.xml file is inaccessible or broken.", ex);
                return Enumerable.Empty<PackageReference>();
            }
        }

        private PackageReference ParseOpkgVersionFromRootElement(XElement rootElement)
        {
            // A missing attribute makes Attribute return null and Value throw; DetectOpkgVersions
            // catches that and the whole result becomes empty, not just this entry.
            var packageId = rootElement.Attribute("packageid").Value;
            // Version.Parse needs two to four numeric components, so a value like "7" also throws
            // and empties the result.
            var version = Version.Parse(rootElement.Attribute("version").Value);
            return new PackageReference(packageId, version);
        }

        private string GetPackageName(ProductModel productModel)
        {
            var fileName = Path.GetFileName(productModel.Installers.Single().Repository.AbsolutePath);
            return regex.Match(fileName).Groups[1].Value;
        }
    }
}
