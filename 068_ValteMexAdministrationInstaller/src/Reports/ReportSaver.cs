/*
 * Builds plain-text installer reports and writes them to disk, or zips diagnostic streams for an
 * error report. SavePreflightReport and SaveUpgradePathReport both go through SaveReport.
 * SaveReport takes the install chain the diagnostics client cached before, or computes one from
 * the configurator, then fetches customer issues for that chain. It writes a header, a body chosen
 * through BuildReportDelegate, and a contact footer. The preflight body sorts issues into
 * maintenance, general, compatibility and confirmation sections using IsGeneralIssue and the
 * CustomerIssue flags. The installer session is read once in the constructor and feeds the
 * header's installation details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Castle.Core;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Installer.AuxiliarySuites;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using SystemInterface.IO;

namespace ValteMex.Administration.Installer.Reports
{
    public class ReportSaver : IReportSaver
    {
        private const string SectionSplitLine = "========================================";

        /// <summary>
        /// Shape shared by BuildReport and BuildUpgradePathReport, so SaveReport can place either
        /// body between the same header and footer; a body may ignore arguments, as the upgrade
        /// path body ignores issues and confirmations.
        /// </summary>
        private delegate void BuildReportDelegate(StringBuilder builder, InstallChainModel installChain,
            ICustomerIssue[] customerIssues, PreflightCheckConfirmation[] confirmations);

        private readonly ICachingDiagnosticsClient diagnosticsClient;
        private readonly ISessionStore sessionStore;
        private readonly IInstallationConfigurator installationConfigurator;
        private readonly IFile file;
        private readonly IDisplayVersionFormatter displayVersionFormatter;
        private readonly ILogger logger;
        private readonly IStreamZipper streamZipper;
        private readonly IEnumerable<IStreamReportProvider> reportProviders;
        private readonly IInstallerVariablesStore installerVariablesStore;
        /// <summary>
        /// Captured once by the constructor and read by AppendAdditionalInstallInfo, while
        /// BuildReport asks the session store again for its options.
        /// </summary>
        private readonly IInstallationSession installationSession;

        /// <summary>
        /// Rejects null for every injected dependency; the logger is not injected but made by the
        /// factory from the runtime type, so a subclass logs under its own type.
        /// </summary>
        public ReportSaver(ICachingDiagnosticsClient diagnosticsClient, ISessionStore sessionStore,
            IInstallationConfigurator installationConfigurator, IFile file, Func<Type, ILogger> loggerFactory,
            IDisplayVersionFormatter displayVersionFormatter, IStreamZipper streamZipper,
            IEnumerable<IStreamReportProvider> reportProviders, IInstallerVariablesStore installerVariablesStore)
        {
            Require.NotNull(diagnosticsClient, nameof(diagnosticsClient));
            Require.NotNull(sessionStore, nameof(sessionStore));
            Require.NotNull(installationConfigurator, nameof(installationConfigurator));
            Require.NotNull(file, nameof(file));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(displayVersionFormatter, nameof(displayVersionFormatter));
            Require.NotNull(reportProviders, nameof(reportProviders));
            Require.NotNull(streamZipper, nameof(streamZipper));
            Require.NotNull(installerVariablesStore, nameof(installerVariablesStore));

            this.diagnosticsClient = diagnosticsClient;
            this.sessionStore = sessionStore;
            this.installationConfigurator = installationConfigurator;
            this.file = file;
            this.displayVersionFormatter = displayVersionFormatter;
            this.streamZipper = streamZipper;
            this.reportProviders = reportProviders;
            this.installerVariablesStore = installerVariablesStore;
            // The header's session details come from the object returned here at construction, not
            // from a lookup at report time.
            installationSession = this.sessionStore.GetInstallerSession();

            logger = loggerFactory(GetType());
        }

        /// <summary>
        /// Confirmations must contain an entry for each confirmation issue found, because
        /// AppendConfirmationIssues looks each one up by ConfirmationId.
        /// </summary>
        public void SavePreflightReport(string path, string reportHeaderTitlePart,
            PreflightCheckConfirmation[] confirmations)
        {
            SaveReport(path, reportHeaderTitlePart, BuildReport, confirmations);
        }

        public void SaveUpgradePathReport(string path)
        {
            // Null confirmations are passed because BuildUpgradePathReport never reads them.
            SaveReport(path, "Upgrade Path", BuildUpgradePathReport, null);
        }

        public void SaveErrorReport(string path)
        {
            // Each provider contributes one zip entry and entries with an empty Bytes array are
            // dropped; with three providers where one returns no bytes, the archive gets two
            // entries.
            var zipInfos = reportProviders.Select(item => item.GetZipInfo()).Where(item => item.Bytes.Length != 0).ToArray();
            streamZipper.Zip(path, zipInfos);
        }

        private void SaveReport(string path, string reportName, BuildReportDelegate buildReportDelegate,
            PreflightCheckConfirmation[] confirmations)
        {
            // Any old report at path is removed before the chain and issues are gathered, so if a
            // later step throws, no report remains at path.
            if (file.Exists(path))
            {
                file.Delete(path);
            }

            // CalculateInstallChain runs only when the diagnostics client has no previous chain
            // and returns null.
            var installChain = diagnosticsClient.GetPreviousInstallChainModel()
                ?? CalculateInstallChain();

            var allCustomerIssues = diagnosticsClient
                .GetAllCustomerIssues(installChain)
                .ToArrayIfNeeded();

            // Only building and writing sit inside the try; failures while obtaining the chain or
            // the issues propagate without the error log entry below.
            try
            {
                // construct report
                var report = new StringBuilder();
                AppendHeader(report, reportName);
                buildReportDelegate(report, installChain, allCustomerIssues, confirmations);
                AppendContactSection(report);

                // write to a file
                file.WriteAllText(path, report.ToString());
                logger.Info(reportName + " report saved into '" + path + "'");
                // The whole report text is also logged at debug level, after the file is written.
                logger.Debug($"Report content: {Environment.NewLine}{report}");
            }
            catch (Exception exception)
            {
                logger.Error("Cannot save " + reportName + " Report into '" + path + "'", exception);
                // A bare throw keeps the original exception and stack trace for callers after
                // logging.
                throw;
            }
        }

        /// <summary>
        /// Confirmation issues are appended whether or not the checks passed, since an issue set
        /// made only of confirmations still counts as passed.
        /// </summary>
        private void BuildReport(StringBuilder builder, InstallChainModel installChain,
            ICustomerIssue[] customerIssues, PreflightCheckConfirmation[] confirmations)
        {
            if (sessionStore.GetInstallerSession().Options.IsPreFlightCheckDisabled)
            {
                builder.AppendLine("Installer run with /NoTests flag");
            }

            AppendInstalledProducts(builder);

            // An empty issue array also counts as passed, because All is true on an empty
            // sequence.
            if (AreAllSystemChecksPassed(customerIssues))
            {
                AppendSectionHeader(builder, "ALL SYSTEM CHECKS HAVE PASSED");
            }
            else
            {
                AppendMaintenanceIssues(builder, customerIssues);
                AppendGeneralIssues(builder, customerIssues);
                AppendCompatibilityIssues(builder, customerIssues, installChain);
            }

            AppendConfirmationIssues(builder, customerIssues, confirmations);
        }

        /// <summary>
        /// Uses only the install chain, writing the backup notice, installed products and manual
        /// download links.
        /// </summary>
        private void BuildUpgradePathReport(StringBuilder builder, InstallChainModel installChain,
            ICustomerIssue[] customerIssues, PreflightCheckConfirmation[] confirmations)
        {
            AppendManualSteps(builder, installChain);
        }

        private InstallChainModel CalculateInstallChain()
        {
            var installChain = new InstallChainModel
            {
                InstallChain = installationConfigurator.GetAllStepsForProductDeployment()
            };

            // Throws InvalidOperationException when the configurator yields no steps, so callers
            // always get a chain to enumerate.
            Require.Constraint<InvalidOperationException>(() => installChain.InstallChain != null, "InstallChainModel missing");
            return installChain;
        }

        private void AppendHeader(StringBuilder builder, string reportName)
        {
            builder.AppendLine("ValteMex Installer " + reportName + " Report");
            // Local time formatted with the invariant culture, so the timestamp format does not
            // depend on the machine's culture.
            builder.AppendLine("Generated on " + DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
            AppendAdditionalInstallInfo(builder);
        }

        private void AppendMaintenanceIssues(StringBuilder builder, IEnumerable<ICustomerIssue> allCustomerIssues)
        {
            // Issues that are not general are always CustomerIssue instances, because
            // IsGeneralIssue returns true for any other type, so the cast after the first filter
            // cannot fail; an issue flagged both maintenance and compatibility appears here and in
            // the compatibility section.
            var maintenanceIssues = allCustomerIssues
                .Where(issue => !IsGeneralIssue(issue))
                .Where(issue => ((CustomerIssue)issue).IsMaintenanceIssue)
                .Where(issue => issue.Severity != IssueSeverity.Confirmation)
                .ToArrayIfNeeded();

            if (!maintenanceIssues.Any())
            {
                return;
            }

            AppendSectionHeader(builder, "PRODUCT MAINTENANCE STATUS");
            foreach (var issue in maintenanceIssues)
            {
                AppendCustomerIssue(builder, issue);
            }
        }

        private void AppendConfirmationIssues(StringBuilder builder, IEnumerable<ICustomerIssue> customerIssues,
            PreflightCheckConfirmation[] confirmations)
        {
            // OfType keeps only CustomerIssue instances, because their ConfirmationId is needed to
            // find the matching confirmation.
            var issues = customerIssues
                .Where(IsGeneralIssue)
                .Where(issue => issue.Severity == IssueSeverity.Confirmation)
                .OfType<CustomerIssue>()
                .ToArrayIfNeeded();

            if (!issues.Any())
            {
                return;
            }

            AppendSectionHeader(builder, "CONFIRMATION ISSUES");
            foreach (var customerIssue in issues)
            {
                // First throws InvalidOperationException when no confirmation has a matching
                // ConfirmationId, and confirmations must be non-null whenever such an issue
                // exists.
                var confirmation = confirmations.First(c => c.ConfirmationId == customerIssue.ConfirmationId);
                AppendConfirmationIssue(builder, customerIssue, confirmation);
            }
        }

        private void AppendGeneralIssues(StringBuilder builder, IEnumerable<ICustomerIssue> customerIssues)
        {
            // Of the general, non-confirmation issues only those flagged as possible or known
            // upgrade issues are printed; a general issue with neither flag appears in no section.
            var generalIssues = customerIssues
                .Where(IsGeneralIssue)
                .Where(issue => issue.Severity != IssueSeverity.Confirmation)
                .Where(issue => issue.IsPossibleUpgradeIssue || issue.IsKnownUpgradeIssue)
                .ToArrayIfNeeded();

            if (!generalIssues.Any())
            {
                return;
            }

            AppendSectionHeader(builder, "SYSTEM CHECK RESULTS");
            foreach (var issue in generalIssues)
            {
                AppendCustomerIssue(builder, issue);
            }
        }

        private void AppendCompatibilityIssues(StringBuilder builder, ICustomerIssue[] allCustomerIssues, InstallChainModel installChain)
        {
            // The cast holds for the same reason as in the maintenance filter: non-general issues
            // are CustomerIssue instances.
            var compatibilityIssues = allCustomerIssues
                .Where(issue => !IsGeneralIssue(issue))
                .Where(issue => ((CustomerIssue)issue).IsCompatibilityIssue)
                .Where(issue => issue.Severity != IssueSeverity.Confirmation)
                .ToArrayIfNeeded();

            if (!compatibilityIssues.Any())
            {
                return;
            }

            AppendSectionHeader(builder, "VERSION COMPATIBILITY CHECK");
            foreach (var issue in compatibilityIssues)
            {
                AppendCustomerIssue(builder, issue);
            }

            // Manual steps are added only when at least one compatibility issue was printed, since
            // the empty case returned above, and the configurator reports that automatic install
            // is not possible.
            if (!installationConfigurator.IsAutomaticInstallPossible())
            {
                AppendManualSteps(builder, installChain);
            }
        }

        private void AppendManualSteps(StringBuilder builder, InstallChainModel installChain)
        {
            // Restricts the chain to the items the extension selects, so only those get download
            // lines.
            var productsToInstall = installChain.InstallChain.OnlyProductsOrProductUpdatesOrBundles().ToArrayIfNeeded();

            builder.AppendLine();
            builder.AppendLine("Before starting any work on your environment please ensure that you have a recent backup of your database.");

            // Installed products are listed here as well, so a preflight report that reaches
            // manual steps shows that list twice.
            AppendInstalledProducts(builder);
            AppendDownloadLinks(builder, productsToInstall);
        }

        private void AppendInstalledProducts(StringBuilder builder)
        {
            // Takes the installed product from each current upgrade option; with no options
            // nothing is written, not even the heading.
            var installedProducts = installationConfigurator
                .GetCurrentSetupUpgradeOptions()
                .Select(option => option.InstalledProduct)
                .ToArrayIfNeeded();

            if (installedProducts.Any())
            {
                AppendInstalledProductsDetails(builder, installedProducts);
            }
        }

        private void AppendDownloadLinks(StringBuilder builder, InstallChainItem[] productsToInstall)
        {
            builder.AppendLine();
            builder.AppendLine("Download links:");
            foreach (var product in productsToInstall)
            {
                // Items that can update automatically are skipped, yet the heading is written even
                // when every item is skipped or the list is empty.
                if (!product.IsAutomaticUpdateAvailable)
                {
                    builder.AppendLine(
                        $"- {product.ProductName} v{product.ProductDisplayVersion} {product.InstallerRepository}");
                }
            }
        }

        private void AppendInstalledProductsDetails(StringBuilder builder, ProductModel[] installedProducts)
        {
            builder.AppendLine();
            builder.AppendLine("Installed products: ");

            foreach (var product in installedProducts)
            {
                // The version text comes from the display version formatter rather than the raw
                // version value.
                builder.AppendLine("- " + product.Name + " v" + displayVersionFormatter.GetDisplayVersion(product));
            }
        }

        private void AppendSectionHeader(StringBuilder builder, string sectionName)
        {
            builder.AppendLine();
            builder.AppendLine(SectionSplitLine);
            builder.AppendLine(sectionName);
            builder.AppendLine(SectionSplitLine);
        }

        private void AppendConfirmationIssue(StringBuilder builder, ICustomerIssue customerIssue, PreflightCheckConfirmation confirmation)
        {
            AppendCustomerIssue(builder, customerIssue);
            // Appended without a line break; the next issue's leading AppendLine or the footer's
            // leading line breaks end this line.
            builder.Append($"CONFIRMATION RESULT: {confirmation.SelectedAnswer}");
        }

        private void AppendCustomerIssue(StringBuilder builder, ICustomerIssue customerIssue)
        {
            var issue = customerIssue as CustomerIssue;
            // CustomerIssue instances print their ReportDescription; other implementations fall
            // back to Description.
            var description = issue == null ? customerIssue.Description : issue.ReportDescription;

            builder.AppendLine();
            builder.AppendLine(customerIssue.Name);
            builder.AppendLine($"DISCOVERED: {customerIssue.FinishTime}");
            builder.AppendLine("DESCRIPTION: " + description);

            // Resolution and knowledge base lines are left out when blank or absent, so each issue
            // prints at least its name, discovery time and description.
            if (!string.IsNullOrWhiteSpace(customerIssue.Resolution))
            {
                builder.AppendLine("RESOLUTION: " + customerIssue.Resolution);
            }

            if (customerIssue.HasKnowledgeBaseLink)
            {
                builder.AppendLine("KNOWLEDGE BASE: " + customerIssue.KnowledgeBaseLink);
            }
        }

        private void AppendContactSection(StringBuilder builder)
        {
            // Fixed support contact footer with explicit CRLF breaks, written last by SaveReport
            // after either body.
            builder.Append("\r\n\r\n" +
                           "Submit Support Ticket:\r\n" +
                           "Americas: 555-010-0100\r\n" +
                           "EMEA: +00-00-5550101\r\n" +
                           "APAC: +00-0-5550-0102");
        }

        /// <summary>
        /// A CustomerIssue is general only when it has neither flag; for example, maintenance false
        /// with compatibility true makes it non-general.
        /// </summary>
        private bool IsGeneralIssue(ICustomerIssue customerIssue)
        {
            if (!(customerIssue is CustomerIssue))
            {
                return true;
            }

            var issue = (CustomerIssue) customerIssue;
            return !issue.IsMaintenanceIssue && !issue.IsCompatibilityIssue;
        }

        private void AppendAdditionalInstallInfo(StringBuilder builder)
        {
            // The culture name comes from the session, while the domain and account are those of
            // the user running the process.
            var cultureInfo = installationSession.CurrentCultureInfo.Name;
            var installType = installationSession.CurrentOrionConfiguration.InstallationType;
            var serverRole = installationSession.InstallationRole;
            var productLocale = installationSession.ProductsLocale;
            // The install directory is read from the installer variables store rather than the
            // session.
            var installPath = installerVariablesStore.GetVariable(InstallationContextVariables.InstallDirVariableName);
            builder.AppendLine();
            builder.AppendLine("Additional installation information");
            builder.AppendLine($"OS version: {Environment.OSVersion}");
            builder.AppendLine("OS locale: " + cultureInfo);
            builder.AppendLine("Machine domain name: " +Environment.UserDomainName);
            builder.AppendLine("Machine account: " + Environment.UserName);
            builder.AppendLine("Installation type: " + installType);
            builder.AppendLine($"Server role: {serverRole}");
            builder.AppendLine("Product locale: " +  productLocale);
            builder.AppendLine("Installation path: " + installPath);
        }

        private bool AreAllSystemChecksPassed(ICustomerIssue[] customerIssues)
        {
            // Passes only when every issue has Confirmation severity; two Confirmation issues
            // pass, while adding one issue of any other severity fails.
            return customerIssues.All(issue => issue.Severity == IssueSeverity.Confirmation);
        }
    }
}
