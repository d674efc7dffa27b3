/*
 * Records the server's installation role and its installed modules, and outputs them as a log
 * entry and as a CSV file. Initialize reads the role and the detected catalog packages into
 * fields, splitting the packages into products or bundles and components. Log and
 * WriteCurrentSetupToCsvFile only read those fields, so Initialize has to run first. Every public
 * method catches all exceptions and logs them, so none of them throws to its caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils;
using SystemInterface.IO;

namespace ValteMex.Administration.InstallExecutor
{
    public class SetupInfoLogger : ISetupInfoLogger
    {
        private readonly ILogger logger;
        private readonly IFile file;
        private readonly IInstalledModulesDetector _installedModulesDetector;
        private readonly IUnfilteredCatalogPackagesProvider packagesProvider;
        private readonly IServerRoleProvider serverRoleProvider;

        /// <summary>
        /// Null until Initialize succeeds; if detection throws, these lists keep their earlier
        /// values, or stay null on the first call.
        /// </summary>
        private IEnumerable<ProductModel> products;
        private IEnumerable<ProductModel> components;
        private ServerRole installationType;

        private const string FileName = "current_setup.log.csv";

        public SetupInfoLogger(
            IServerRoleProvider serverRoleProvider,
            IInstalledModulesDetector installedModulesDetector,
            Func<Type, ILogger> loggerFactory,
            IFile file,
            IUnfilteredCatalogPackagesProvider packagesProvider)
        {
            Require.NotNull(serverRoleProvider, "serverRoleProvider");
            Require.NotNull(installedModulesDetector, "installedModulesDetector");
            Require.NotNull(packagesProvider, "packagesProvider");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(file, "file");

            this.serverRoleProvider = serverRoleProvider;
            this._installedModulesDetector = installedModulesDetector;
            this.file = file;
            this.packagesProvider = packagesProvider;

            logger = loggerFactory(GetType());
        }

        public void Initialize()
        {
            try
            {
                installationType = serverRoleProvider.InstallationRole;

                // ToArray runs detection once, so the two deferred Where filters below both
                // enumerate the same snapshot and do not detect again.
                var installedModulesCatalogPackages =
                    _installedModulesDetector.DetectInstalledModules().ToArray();

                // A package whose type is neither a product or bundle nor a component lands in
                // neither list.
                products = installedModulesCatalogPackages.Where(x => x.Type.IsProductOrBundle());
                components = installedModulesCatalogPackages.Where(x => x.Type.IsComponent());
                
            }
            catch (Exception ex)
            {
                logger.Error("Unexpected error occured detecting installed modules.", ex);
            }
        }

        public void Log()
        {
            try
            {
                var sb = new StringBuilder();

                sb.AppendLine($"InstallationType: {installationType}");

                sb.AppendLine();

                sb.AppendLine("Products:");
                sb.AppendLine(products.ToListInString());

                sb.AppendLine();

                sb.AppendLine("Components:");
                sb.AppendLine(components.ToListInString());

                logger.Info($"Current setup: {Environment.NewLine}{sb}");

            }
            catch (Exception e)
            {
                logger.Warn("Unexpected error occured, current setup will not be logged.", e);
            }
        }

        public void WriteCurrentSetupToCsvFile()
        {
            try
            {
                // The CSV goes into the same folder as the log file of the named rolling appender.
                var filePath = Path.Combine(logger.GetLogFileLocation(Constants.AdministrationClient_RollingLogFileAppender), FileName);

                var sb = new StringBuilder();

                // Values are separated by semicolons and each is wrapped in double quotes; the
                // header's column order must match the interpolated rows below.
                sb.AppendLine("\"Id\";\"Name\";\"Type\";\"Version\";\"Product stage\";\"Stage number\"");

                // Product rows are written before component rows. For an empty list, Join returns
                // an empty string and AppendLine still writes a blank line. If products is null
                // because Initialize never succeeded, Select throws ArgumentNullException, and the
                // catch reports it as a warning without writing the file.
                sb.AppendLine(string.Join(Environment.NewLine, products.Select(p => $"\"{p.Id}\";\"{p.Name}\";\"{p.Type}\";\"{p.Version}\";\"{p.Stage}\";\"{p.StageNumber}\"")));
                sb.AppendLine(string.Join(Environment.NewLine, components.Select(c => $"\"{c.Id}\";\"{c.Name}\";\"{c.Type}\";\"{c.Version}\";\"{c.Stage}\";\"{c.StageNumber}\"")));

                file.WriteAllText(filePath, sb.ToString());
            }
            catch (Exception e)
            {
                logger.Warn("Unexpected error occured, current setup will not be saved to csv file.", e);
            }
        }
    }
}
