/*
 * Compares the current operating system with what the install chain supports and returns at most
 * one issue. GetOSIssues asks the compatibility checker first, and a compatible system produces no
 * issue. Otherwise the collector's support state decides. Older or Newer produce a requirements
 * issue that lists every OS the chain accepts. Its known-issue flag follows the session's SkipOs
 * option. Any other state produces an unknown-OS issue that is never marked as known.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using ValteMex.ReleaseManagement.Model;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using ExecutionScenario = Valtemex.Administration.ActiveDiagnosticsManager.ExecutionScenario;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class OperatingSystemCheckSuite : Valtemex.Administration.ActiveDiagnosticsManager.DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly IInstallChainEnvironmentCompatibilityChecker installChainDbOsCompatibilityChecker;
        private readonly ISystemInfoCollector systemInfoCollector;
        private readonly IInstallationSession installationSession;

        public OperatingSystemCheckSuite(
            ITranslator translator,
            IInstallChainEnvironmentCompatibilityChecker installChainDbOsCompatibilityChecker,
            ISystemInfoCollector systemInfoCollector,
            IInstallationSession installationSession)
        {
            // Each dependency is checked at construction, so a missing service fails here rather
            // than when the check runs.
            Contract.Utils.Require.NotNull(translator, nameof (translator));
            Contract.Utils.Require.NotNull(installChainDbOsCompatibilityChecker, nameof (installChainDbOsCompatibilityChecker));
            Contract.Utils.Require.NotNull(systemInfoCollector, nameof (systemInfoCollector));
            Contract.Utils.Require.NotNull(installationSession, nameof (installationSession));
            this.translator = translator;
            this.installChainDbOsCompatibilityChecker = installChainDbOsCompatibilityChecker;
            this.systemInfoCollector = systemInfoCollector;
            this.installationSession = installationSession;
        }

        public override string DisplayName => translator.Translate("Operating System Requirements");

        public override bool IsMandatory => true;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.All;

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return GetOSIssues;
        }

        private ICustomerIssue[] GetOSIssues(InstallChainModel chain)
        {
            // Throws InvalidOperationException when the delegate receives a null chain, before any
            // system lookup is made.
            Contract.Utils.Require.Constraint<InvalidOperationException>(() => chain != null,
                $"{nameof (InstallChainModel)} missing, please make sure {nameof (OperatingSystemCheckSuite)} has been initialized");
            OsVersions operatingSystem = systemInfoCollector.GetOperatingSystem();
            // Returns an empty array as soon as the OS is compatible, so the support state is only
            // read for incompatible systems.
            if (installChainDbOsCompatibilityChecker.IsOsCompatible(chain.InstallChain.AsReadOnly(), operatingSystem))
                return new ICustomerIssue[0];
            VersionSupportState osVersionSupportState = systemInfoCollector.GetOsVersionSupportState();
            // Example: an incompatible system whose support state is Older gets the requirements
            // issue. A state other than Older or Newer falls through to the unknown-OS issue
            // below.
            if (osVersionSupportState == VersionSupportState.Older ||
                osVersionSupportState == VersionSupportState.Newer)
            {
                // The compatible OS names are joined with ", " into the resolution text, in the
                // order the checker's collection yields them.
                IReadOnlyCollection<OsVersions> allOSes = installChainDbOsCompatibilityChecker.GetCompatibleOSes(chain.InstallChain.AsReadOnly());
                return new ICustomerIssue[1]
                {
                    new CustomerIssue
                    {
                        // IsKnownUpgradeIssue is the inverse of the SkipOs option. When the
                        // session skips OS checks, the issue is still returned but is not flagged
                        // as known.
                        Name = translator.Translate("Operating System Requirements"),
                        Description = translator.Translate(
                            "Operating system: {0} does not meet the system requirements for ValteMex Platform.",
                            operatingSystem.GetName()),
                        Resolution = translator.Translate(
                            "Upgrade your operating system to one of the following versions: {0} and if needed consult our migration guide for help on migrating existing installations.",
                            string.Join(", ", allOSes.Select(os => os.GetName()))),
                        AdditionalLinks =
                            new Dictionary<string, string>
                            {
                                {
                                    translator.Translate("Migration Guide"),
                                    "https://www.vendor.example/documentation/kbloader.aspx?kb=MT32735"
                                }
                            },
                        FinishTime = DateTime.Now,
                        IsPossibleUpgradeIssue = true,
                        IsKnownUpgradeIssue = !installationSession.Options.SkipOs
                    }
                };
            }

            // Reached for an incompatible system whose support state is neither Older nor Newer.
            // This issue is flagged only as a possible upgrade issue.
            return new ICustomerIssue[1]
            {
                new CustomerIssue
                {
                    Name = translator.Translate("Unknown operating system"),
                    Description =
                        translator.Translate("Your operating system was not tested with our software and may not be supported."),
                    Resolution =
                        translator.Translate("You can continue installing the software, but ValteMex provides no guarantee that all features function as expected."),
                    FinishTime = DateTime.Now,
                    IsKnownUpgradeIssue = false,
                    IsPossibleUpgradeIssue = true
                }
            };
        }
    }
}
