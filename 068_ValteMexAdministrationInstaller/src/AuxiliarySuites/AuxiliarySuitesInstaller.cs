/*
 * Registers the installer's diagnostic suites and their helper providers with a Castle Windsor
 * container. Each suite is registered under the shared service DiagnosticSuiteBase, so the
 * container holds many components for that one service. A consumer resolving all of them receives
 * every suite listed here. Three helper services, ILicenseNameProvider, IVmanIntegrationProvider
 * and ILogManagerSettingsProvider, are registered under their own interfaces next to the suites.
 * Windsor calls Install when this installer is passed to the container's Install method.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Valtemex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Installer.AuxiliarySuites.Virtualization;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Installer.AuxiliarySuites.EOC;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class AuxiliarySuitesInstaller : IWindsorInstaller
    {
        /// <summary>
        /// Every registration goes through the RegisterTransient extension, with the service type
        /// first and the implementation second.
        /// </summary>
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.RegisterTransient<ILicenseNameProvider, LicenseNameProvider>();
            // A suite class not listed here is not resolved as a DiagnosticSuiteBase through this
            // installer, so each new suite needs its own line. For a plain single Resolve of
            // DiagnosticSuiteBase, Windsor returns the first component registered, which here is
            // CertificatesCheckSuite.
            container.RegisterTransient<DiagnosticSuiteBase, CertificatesCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, DiskSpaceCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, DbDiskSpaceCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, RequiredRamCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, MaintenanceCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, OfflineMaintenanceLimitationCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, SeOnMainMaintenanceCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, SeMaintenanceCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, SuspendedInstallationCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, CompatibilityCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, InternetConnectionSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, OperatingSystemCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, DatabaseCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, PlatformCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, Ip6PatchForWin7CheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, UserPermissionCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, BetaCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, InstallersSourceCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, OsEditionCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, DbBackupConfirmationCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, LegacyUninstallConfirmationCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, AdministrationUpdateCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, CpuCheckSuite>();
            // Windsor resolves dependencies when a component is resolved, not when it is
            // registered, so a provider does not have to be registered before the suite that uses
            // it.
            container.RegisterTransient<IVmanIntegrationProvider, VmanIntegrationProvider>();
            container.RegisterTransient<DiagnosticSuiteBase, VmanApplianceIntegrationCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, WpmCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, NtaManualUpgradeCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, NtaUpgradeCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, FlowStorageDbCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, NtaLaUpgradeNewDatabasesCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, NtaUpgradeFromFastBitCheckSuite>();
            // ArmCheckSuite's constructor takes a Func<Type, ILogger>, an ITranslator and an
            // ISoftwareDetector, none of which this installer registers, so they must come from
            // other registrations.
            container.RegisterTransient<DiagnosticSuiteBase, ArmCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, EocClassicUpdateCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, EocCompatibilityCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, ExpressInstallDirectoryCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, SeProductsCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, FakeConfirmationCheckSuite>();
            container.RegisterTransient<ILogManagerSettingsProvider, LogManagerSettingsProvider>();
            container.RegisterTransient<DiagnosticSuiteBase, LogManagerDbCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, NtaLaWithSql2016CheckSuite>();
            // AnmInstallDbCheckSuite needs ITranslator, IInstallationSession, ISystemInfoCollector
            // and IServerRoleProvider, which likewise come from registrations made elsewhere.
            container.RegisterTransient<DiagnosticSuiteBase, AnmInstallDbCheckSuite>();
            container.RegisterTransient<DiagnosticSuiteBase, MSSQLServer2016SP1Check>();
            container.RegisterTransient<DiagnosticSuiteBase, BrandingBlockCrossVendorUpgradeSuite>();
        }
    }
}
