/*
 * Registers the installer's services with a Castle Windsor container, and two flags fixed at
 * construction decide which components exist. Outside silent mode it adds the report-stream
 * providers, the EULA, resource and workflow components, and the Web API controllers; it also adds
 * UI reporters unless running as the administration service. Everything after that block is
 * registered in every mode, including components added by nested installers and the update-engine
 * bootstrapper partway through. The offline bundle links and the translator's resource loader are
 * read or built once, here, when Install runs.
 */
using System.Configuration;
using System.Reflection;
using Castle.Core.Logging;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.Installer.Session.Workflow;
using ValteMex.Administration.Common.Wrappers;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Downloader;
using ValteMex.Administration.Installer.AuxiliarySuites;
using ValteMex.Administration.Installer.Hubs;
using ValteMex.Administration.Installer.Services;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.Installer.Utils.Resources;
using ValteMex.Administration.Installer.Workflows;
using ValteMex.Administration.InstallExecutor.Executors;
using ValteMex.Administration.Strings;
using ValteMex.Administration.UpdateEngine;
using ValteMex.Administration.UpdatePathResolver;
using ValteMex.Administration.Utils;
using ValteMex.Orion.Common.Helpers;
using ValteMex.Orion.Web.I18n;
using Constants=ValteMex.Administration.Utils.Constants;
using ValteMex.Administration.Installer.ErrorHandler;
using ValteMex.Administration.Installer.EULA;
using ValteMex.Administration.Installer.Reports;


namespace ValteMex.Administration.Installer
{
	/// <summary>
	/// Passed to container.Install; both flags are only read inside Install, so they must be set
	/// through the constructor.
	/// </summary>
	public class InstallerInstaller : IWindsorInstaller
	{
		/// <summary>
		/// When true, the whole UI-facing block is skipped and only the shared registrations are
		/// made.
		/// </summary>
		private readonly bool isSilentMode;
		/// <summary>
		/// When true, the UI reporters are left out, and UpdateEngineBootstrapper is told it runs
		/// inside the administration service.
		/// </summary>
		private readonly bool isAdministrationService;

		public InstallerInstaller(bool isSilentMode, bool isAdministrationService)
		{
			this.isSilentMode = isSilentMode;
			this.isAdministrationService = isAdministrationService;
		}

		public void Install(IWindsorContainer container, IConfigurationStore store)
		{
			if (!this.isSilentMode)
			{
				container.RegisterTransient<IStreamZipper, StreamZipper>();

				// Four IStreamReportProvider registrations coexist, each fed a different file name
				// through Dependency.OnValue<string> and keyed by the last argument. That key
				// keeps the two TextFileStreamReportProvider registrations (log file and product
				// catalog) apart, because Windsor rejects two components with the same name.
				container.RegisterTransient<IStreamReportProvider, TextFileStreamReportProvider>(
					Dependency.OnValue<string>(Constants.AdministrationClient_LogFileName),
					"LogFileStreamReportProvider");

				container.RegisterTransient<IStreamReportProvider, ScreenShotStreamReportProvider>(
					Dependency.OnValue<string>(Constants.AdministrationClient_ScreenShotFileName),
					nameof(ScreenShotStreamReportProvider));

				container.RegisterTransient<IStreamReportProvider, TextFileStreamReportProvider>(
					Dependency.OnValue<string>(Constants.AdministrationClient_ProductCatalogFileName),
					"ProductCatalogStreamReportProvider");

				container.RegisterTransient<IStreamReportProvider, OfflineContentStreamReportProvider>(
					Dependency.OnValue<string>(Constants.AdministrationClient_OfflineContentFileName),
					nameof(OfflineContentStreamReportProvider));
					
				container.RegisterTransient<IEulaProvider, EulaProvider>();
				
				container.RegisterTransient<IResourceProvider, ResourceProvider>();
				container.RegisterTransient<IHttpResponseAdapter, HttpResponseAdapter>();
				container.RegisterTransient<IReportSaver, ReportSaver>();
				container.RegisterSingleton<IWorkflowProvider, WorkflowProvider>();
				// Picks up every ApiController subclass in this assembly, so a new controller
				// needs no edit here, but only outside silent mode.
				container.RegisterAllFromType<System.Web.Http.ApiController>(Assembly.GetExecutingAssembly());
				container.RegisterTransient<ICancellationSurveyManager, CancellationSurveyManager>();

				// In the administration service, IInstallationReporter is left to
				// ServiceInstallationReporter below.
				if (!isAdministrationService)
				{
					container.RegisterTransient<IDiagnosticsReporter, DiagnosticsReporter>();
					container.RegisterTransient<IInstallationReporter, InstallationReporter>();
					container.RegisterTransient<ICancellationSurveyReporter, CancellationSurveyReporter>();
					container.RegisterTransient<IFlowReporter, FlowReporter>();
					container.RegisterTransient<IAutoUpdateReporter, AutoUpdateUiReporter>();
				}
			}

			// These strings serve both as appSettings keys and as dependency names.
			// Dependency.OnValue(name, value) matches by name, so they must equal
			// OfflineBundleLinkProvider's constructor parameter names.
			const string offlineBundleDownloadProviderKey = "offlineBundleLink";
			const string offlineBundleDownloadEvalProviderKey = "offlineBundleLinkEval";

			// Each setting is read once, at install time, and falls back to a built-in default
			// address when absent.
			container.Register(Component.For<IOfflineBundleLinkProvider>().ImplementedBy<OfflineBundleLinkProvider>()
				.DependsOn(Dependency.OnValue(
					offlineBundleDownloadProviderKey,
					ConfigurationManager.AppSettings[offlineBundleDownloadProviderKey] ??
					"https://portal.vendor.example"))
				.DependsOn(Dependency.OnValue(
					offlineBundleDownloadEvalProviderKey,
					ConfigurationManager.AppSettings[offlineBundleDownloadEvalProviderKey] ??
					"https://www.vendor.example"))
				.LifestyleTransient());
			// Registered in every mode. When the interactive block has already registered
			// InstallationReporter, Windsor's default of taking the earlier registration decides
			// which reporter resolves.
			container.RegisterTransient<IInstallationReporter, ServiceInstallationReporter>();
			
			container.RegisterTransient<IInstallerCredentialsEncryptingService, InstallerCredentialsEncryptingService>();
			container.RegisterTransient<IConfigFileEncryptionHandler, ConfigFileEncryptionHandler>();
			container.RegisterSingleton<IServerRoleProvider, ServerRoleProvider>();
			
			container.RegisterTransient<ICentralizedUpgradeProductSelector, CentralizedUpgradeProductSelector>();
			
			container.RegisterTransient<IInstallAndUpdateStateProvider, InstallAndUpdateStateProvider>();
			container.RegisterTransient<IInstalledPackagesAppender, InstalledPackagesAppender>();
			container.RegisterTransient<IInstallerCredentialEncryptingAliases, InstallerCredentialEncryptingAliases>();

			// Being singletons, the variables store and the session are shared by every component
			// that resolves them.
			container.RegisterSingleton<IInstallerVariablesStore, InstallerVariablesStore>();
			container.RegisterSingleton<IInstallationSession, InstallationSession>();
			container.RegisterTransient<IInstallationSessionServerProvider, InstallationSessionServerProvider>();

			// Must come before the nested installers below, which Install runs immediately and in
			// this order.
			UpdateEngineBootstrapper.AddRegistrations(container, this.isAdministrationService);
			container.RegisterTransient<ISecureServiceChecker, SecureServiceChecker>();
			container.RegisterTransient<IMainPollerSessionStateProvider, MainPollerSessionStateProvider>();
			container.Install(new ActiveDiagnosticsManagerInstaller());
			container.Install(new AuxiliarySuitesInstaller());
			container.Install(new DownloaderInstaller());

			container.RegisterSingleton<ICurrentOrionConfiguration, CurrentOrionConfiguration>();
			// ResourceLoader is built here from the culture current at install time, passed both
			// as the culture and as the single-entry culture list, so a later CurrentCulture
			// change is not seen. The string array holds the location of the assembly containing
			// the Strings resources.
			container.Register(Component.For<ITranslator>().ImplementedBy<Contract.Internationalization.Translator>()
				.DependsOn(Dependency.OnValue<ITranslationProvider>(new ResourceLoader(System.Globalization.CultureInfo.CurrentCulture, new[] { System.Globalization.CultureInfo.CurrentCulture })),
					Dependency.OnValue<string[]>(new[] { typeof(ValteMex.Administration.Strings.Resources).Assembly.Location }))
				.LifestyleSingleton());

			container.RegisterSingleton<INtaUpgradeVerification, NtaUpgradeVerification>();
			container.RegisterSingleton<ValteMex.Administration.Common.ISessionStore, SessionStore>();
			container.RegisterTransient<IInstallerEngine, InstallerEngine>();
			container.RegisterTransient<IDatabaseHelperWrapper, DatabaseHelperWrapper>();
			container.RegisterTransient<IDataProtectionHelper, DataProtectionHelper>();
			container.RegisterTransient<ILogRoller, LogRoller>();
			container.RegisterTransient<ILogFilePathProvider, LogFilePathProvider>();
			container.RegisterTransient<IRelatedProductsProvider, RelatedProductsProvider>();
			container.RegisterTransient<IManualStepBaseLineProvider, ManualStepBaseLineProvider>();
			container.RegisterTransient<IInstallerFacade, InstallerFacade>();
			container.RegisterTransient<IRebootHelper, RebootHelper>();
			container.RegisterSingleton<IInstallPathValidatorProvider, InstallPathValidatorProvider>();
			container.RegisterTransient<IFolderAttributesDetector, FolderAttributesDetector>();
			container.RegisterTransient<IAutoUpdateDownloader, AutoUpdateDownloader>();
			container.RegisterTransient<IInstallerUpdateHandler, InstallerUpdateHandler>();
			container.RegisterSingleton<IAutoUpdateArgumentsProvider, AutoUpdateArgumentsProvider>();
			container.RegisterSingleton<IAutoUpdateEngine, AutoUpdateEngine>();
			container.RegisterTransient<IInstallerCopier, InstallerCopier>();
			container.RegisterSingleton<IInstallerCacheValidator, InstallerCacheValidator>();
			container.RegisterTransient<IInstallationSessionValuesProvider, InstallationSessionValuesProvider>();
			container.RegisterTransient<IRegistryInstallationTypeConverter, RegistryInstallationTypeConverter>();
			container.RegisterSingleton<IFreePollerInstallAvailabilityProvider, FreePollerInstallAvailabilityProvider>();
			container.RegisterTransient<IBlockFalconClientHandler, BlockFalconClientHandler>();
			container.RegisterTransient<ICentralizedUpgradeInfoProvider, CentralizedUpgradeInfoProvider>();
			container.RegisterSingleton<IOipIdCollector, OipIdCollector>();
			container.RegisterTransient<ValteMex.Administration.Common.Installer.IInstallationReporterProvider, InstallationReporterProvider>();
			container.RegisterTransient<ValteMex.Administration.Common.Installer.IConfigurationReporterProvider, ConfigurationReporterProvider>();
			container.RegisterSingleton<IWebConsoleCredentialsProvider, WebConsoleCredentialsProvider>();
			container.RegisterSingleton<IOrionServerCertificateManager, OrionServerCertificateManager>();
			container.RegisterSingleton<IOrionCertificateProvider, OrionCertificateProvider>();
			container.RegisterSingleton<ISwisCertificateProvider, SwisCertificateProvider>();
			container.RegisterTransient<IOipOptInSetter, OipOptInSetter>();
			container.RegisterSingleton<IApplicableUpdatesFilter, ApplicableUpdatesFilter>();

			container.RegisterOrionConfiguration();
		}
	}
}
