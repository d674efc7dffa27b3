/*
 * Checks that the product is installed and that the unfiltered catalog offers packages, then
 * reports completion to both the log and the console. Repair refreshes the session's current
 * configuration before reading it, so the check reflects the machine's present state.
 * FindOpkgDependencies walks package requirements recursively through the packages provider and
 * collects every package of the OrionPackage type it reaches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.InstallExecutor.InstallerConditions;
using ValteMex.Administration.ProductCatalog.Model;
using Console = System.Console;


namespace ValteMex.Administration.InstallExecutor
{
    public class RepairManager : IRepairManager
    {
        private readonly IUnfilteredCatalogPackagesProvider packagesProvider;
        private readonly IInstallationSession installationSession;
        private readonly ILogger logger;

        public RepairManager(ICurrentSetupInfo currentSetup, IUnfilteredCatalogPackagesProvider packagesProvider,
            IInstallationSession installationSession, ILoggerFactory loggerFactory, IInstallerConditionFactory installerConditionFactory)
        {
            Require.NotNull(packagesProvider, nameof(packagesProvider));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(installerConditionFactory, nameof(installerConditionFactory));

            this.packagesProvider = packagesProvider;
            this.installationSession = installationSession;
            logger = loggerFactory.Create(this);
        }

        /// <summary>
        /// Throws the same "Orion is not installed" exception whether the product is missing or the
        /// catalog has no packages.
        /// </summary>
        public void Repair()
        {
            ICurrentOrionConfiguration installationSessionCurrentOrionConfiguration = installationSession.CurrentOrionConfiguration;
            installationSessionCurrentOrionConfiguration.Refresh();
            if (!installationSessionCurrentOrionConfiguration.IsOrionInstalled || !packagesProvider.AllPackages.Any())
            {
                throw new InvalidOperationException("Orion is not installed");
            }


            LogInfoWithConsole("Repair completed");
        }

        /// <summary>
        /// Each input package is added if it is an OrionPackage, and every requirement found in the
        /// catalog is searched recursively; the HashSet merges packages reached by several paths,
        /// and requirements missing from the catalog are logged and skipped.
        /// </summary>
        private HashSet<ProductModel> FindOpkgDependencies(List<ProductModel> packages)
        {
            HashSet<ProductModel> result = new HashSet<ProductModel>();

            foreach (var package in packages)
            {
                if (package.Type == ReleaseManagement.Model.PackageType.OrionPackage)
                {
                    result.Add(package);
                }

                foreach (var requirement in package.Requirements)
                {
                    var dependency = packagesProvider.Find(requirement);
                    if (dependency == null)
                    {
                        logger.Warn($"Package {requirement.Name} {requirement.Version} was not found in catalog");
                        continue;
                    }

                    result.UnionWith(FindOpkgDependencies(new List<ProductModel> { dependency }));
                }
            }

            return result;
        }



        /// <summary>
        /// Writes the message both to the logger and to standard output, so console runs see it
        /// directly.
        /// </summary>
        private void LogInfoWithConsole(string msg)
        {
            logger.Info(msg);
            Console.WriteLine(msg);
        }
    }
}
