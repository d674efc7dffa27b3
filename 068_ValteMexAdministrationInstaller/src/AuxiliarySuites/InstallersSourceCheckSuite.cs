/*
 * Reports at most one issue during installation when the recorded source files for related
 * installed products are gone. Each chain item that has an upgrade code is looked up through the
 * related-products provider. The item is flagged when at least one path comes back and every path
 * is empty or not found on disk. Flagged items are logged one by one and then folded into a single
 * issue whose resolution lists each item's display name and version. Any exception is logged and
 * turns the result into an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Castle.Core.Internal;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using SystemInterface.IO;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class InstallersSourceCheckSuite : DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly ILogger logger;
        private readonly IRelatedProductsProvider relatedProductsProvider;
        private readonly IFile file;

        /// <summary>
        /// Kept outside the translated fragments so the address is the same in every language; it
        /// is spliced between the two translated sentences of the resolution text.
        /// </summary>
        private const string fixItToolLink = "https://support.microsoft.com/en-us/help/17588";

        public override string DisplayName => translator.Translate("Installation Source Check");

        public override bool IsMandatory => false;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Install;

        /// <summary>
        /// The logger is built by the factory for the concrete runtime type, so its entries are
        /// attributed to this suite and not to the base class.
        /// </summary>
        public InstallersSourceCheckSuite(IRelatedProductsProvider relatedProductsProvider, IFile file, ITranslator translator, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(relatedProductsProvider, nameof(relatedProductsProvider));
            Require.NotNull(file, nameof(file));

            this.translator = translator;
            logger = loggerFactory(GetType());
            this.relatedProductsProvider = relatedProductsProvider;
            this.file = file;
        }

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return InstallationSourceCheck;
        }

        private ICustomerIssue[] InstallationSourceCheck(InstallChainModel installChain)
        {
            var result = new List<ICustomerIssue>();

            try
            {
                // An item with an empty path list is not flagged, because Any() is false. For
                // example, paths "" and one missing file flag the item, while a single existing
                // file anywhere in the list clears it.
                var installerMissingSources = installChain.InstallChain
                .Where(i => !string.IsNullOrEmpty(i.InstallerUpgradeCode))
                .Where(i =>
                {
                    // The stored upgrade code is wrapped in curly braces before the lookup, so it
                    // is expected to be held without them.
                    var paths = relatedProductsProvider.GetRelatedProducts("{" + i.InstallerUpgradeCode + "}", i.InstallerVersion);
                    return paths.Any() && paths.All(p => p.IsNullOrEmpty() || !file.Exists(p));
                })
                .ToList();

                // All flagged items share one issue rather than one issue each, so the returned
                // array has either zero or one element.
                if (installerMissingSources.Any())
                {
                    installerMissingSources.ForEach(missing =>
                    {
                        logger.Info($"Installation missing source detected for: {missing.InstallerName} ({missing.InstallerUpgradeCode})");
                    });

                    result.Add(new CustomerIssue
                    {
                        Name = translator.Translate("Missing installation source files"),
                        Description = translator.Translate("The source files for one or more products are missing."),
                        Resolution = translator.Translate("Download the Microsoft Program Install and Uninstall troubleshooter tool from") + $" {fixItToolLink} " +
                                     translator.Translate("and apply it to the following programs:") + " " + GetInstallerMissingSourcesInfo(installerMissingSources),
                        IsKnownUpgradeIssue = true,
                        FinishTime = DateTime.Now
                    });
                }
            }
            catch (Exception e)
            {
                logger.Error($"Error while running Installers Source Check Suite. Exception: {e}");
                // Nothing built so far is returned on failure; the caller gets an empty array and
                // the exception text goes only to the error log.
                return new ICustomerIssue[0];
            }

            return result.ToArray();
        }

        /// <summary>
        /// Appends "name version, " for each item and trims trailing commas and spaces. For
        /// example, A 1.0 and B 2.0 give "A 1.0, B 2.0", and an empty list gives an empty string.
        /// </summary>
        private string GetInstallerMissingSourcesInfo(List<InstallChainItem> installerMissingSources)
        {
            var stringBuilder = new StringBuilder();
            foreach (var installerMissingSource in installerMissingSources)
            {
                stringBuilder.Append($"{installerMissingSource.InstallerDisplayName} {installerMissingSource.InstallerVersion}, ");
            }

            return stringBuilder.ToString().TrimEnd(',', ' ');
        }
    }
}
