/*
 * Holds the state of one installation run and hands it to other components: the chosen workflow,
 * target products and features, locale, server role, error details and assorted flags. Several
 * getters ask the recovery data provider on every read, so while recovery should be performed the
 * locale, workflow type and server role come from recovered data instead of what was set. The
 * session implements IResetable and subscribes itself to the refresh service in the constructor;
 * Reset clears the install and upgrade lists. Changing the server role writes it to the role
 * provider and then reports the role as two events through the OIP handler.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JetBrains.Annotations;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Recovery;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.SystemInfoCollector.Detectors;
using ValteMex.Administration.Utils;
using ValteMex.ReleaseManagement.Model;
using Require = ValteMex.Administration.Contract.Utils.Require;

namespace ValteMex.Administration.Installer
{
	public class InstallationSession : IInstallationSession, IResetable
	{
		private readonly IServerRoleProvider serverRoleProvider;
		private readonly IRefreshService refreshService;
		private readonly IInstallerVariablesStore installerVariablesStore;
		private readonly IOipHandler oipHandler;
		private readonly ICurrentSetupInfo currentSetupInfo;
		private readonly IProductLanguageDetector productLanguageDetector;
		private readonly ISystemInfoCollector systemInfoCollector;
		private readonly IRecoveryDataProvider recoveryDataProvider;

		/// <summary>
		/// Assigned directly rather than through SilentInstallFlag, so this default is not written
		/// to the installer variables store; only the property setter does that.
		/// </summary>
		private string silentInstallFlag = "/S";

		private string noConfigWizard;

		private string productsLocale;

		/// <summary>
		/// Both lists start empty so readers get an empty sequence rather than null before anything
		/// is assigned; Reset restores this same empty state.
		/// </summary>
		private IEnumerable<NamedProductVersion> productsToInstall = new List<NamedProductVersion>();
		private IEnumerable<NamedProductVersion> productsToUpgrade = new List<NamedProductVersion>();
		private InstallationWorkflow installationWorkflowType;

		public IEnumerable<string> FeaturesToInstall { get; set; } = new string[0];

		public InstallationSession(IRefreshService refreshService, IInstallerVariablesStore installerVariablesStore,
		                           ISystemInfoCollector systemInfoCollector, IProductLanguageDetector productLanguageDetector,
		                           ICurrentSetupInfo currentSetupInfo, IOipHandler oipHandler, IServerRoleProvider serverRoleProvider, IRecoveryDataProvider recoveryDataProvider)
		{
			Require.NotNull(refreshService, nameof(refreshService));
			Require.NotNull(installerVariablesStore, nameof(installerVariablesStore));
			Require.NotNull(systemInfoCollector, nameof(systemInfoCollector));
			Require.NotNull(productLanguageDetector, nameof(productLanguageDetector));
			Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));
			Require.NotNull(oipHandler, nameof(oipHandler));
			Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
			Require.NotNull(recoveryDataProvider, nameof(recoveryDataProvider));

			// Captured once at construction; later changes to the thread culture are not reflected
			// unless the property is set again.
			CurrentCultureInfo = CultureInfo.CurrentCulture;
			// Connectivity is assumed until something sets the flag to false.
			HasInternetConnection = true;

			this.refreshService = refreshService;
			this.installerVariablesStore = installerVariablesStore;
			this.systemInfoCollector = systemInfoCollector;
			this.productLanguageDetector = productLanguageDetector;
			this.currentSetupInfo = currentSetupInfo;
			this.oipHandler = oipHandler;
			this.serverRoleProvider = serverRoleProvider;
			this.recoveryDataProvider = recoveryDataProvider;
			// Runs after every dependency is assigned because GetProductsOrDefaultLocale uses
			// productLanguageDetector.
			ProductsLocale = GetProductsOrDefaultLocale();
			this.refreshService.Subscribe(this);
		}

		[NotNull]
		public IOptions Options { get; set; }

		public ICurrentOrionConfiguration CurrentOrionConfiguration { get; set; }

		/// <summary>
		///     CurrentCulture detected when the session is created.
		/// </summary>
		public CultureInfo CurrentCultureInfo { get; set; }

		public string ProductsLocale
		{
			get
			{
				// Checked on each read: while recovery applies, the recovered locale overwrites
				// the stored field, so a value set earlier is lost and the recovered one stays
				// even after recovery stops applying.
				if (recoveryDataProvider.ShouldPerformRecovery())
				{
					productsLocale = recoveryDataProvider.GetProductsLocale();
				}
				return productsLocale;
			}
			set
			{
				productsLocale = value;
			}
		}

		public string SilentInstallFlag { get => silentInstallFlag; private set { silentInstallFlag = value; installerVariablesStore.SetVariable(InstallationContextVariables.SilentInstallFlagVariableName, silentInstallFlag); } }

		public string NoConfigWizard { get => noConfigWizard; private set { noConfigWizard = value; installerVariablesStore.SetVariable(InstallationContextVariables.NoConfigVizardVariableName, noConfigWizard); } }

		public Exception LastError { get; set;  }

		public ErrorReport LastErrorReport { get; set; }

		public bool HasInternetConnection { get; set; }

		public InstallationWorkflow InstallationWorkflowType
		{
			get
			{
				// Unlike ProductsLocale, the recovered workflow is returned without being stored,
				// so the set value comes back once recovery no longer applies.
				if (recoveryDataProvider.ShouldPerformRecovery())
				{
					return recoveryDataProvider.GetWorkflowType();
				}
				return installationWorkflowType;
			}
			set
			{
				installationWorkflowType = value;
			}
		}

		public ServerRole InstallationRole
		{
			get
			{
				if (recoveryDataProvider.ShouldPerformRecovery())
				{
					// Reading this property writes the recovered role into serverRoleProvider, so
					// the getter changes shared state.
					serverRoleProvider.InstallationRole = recoveryDataProvider.GetServerRole();
				}
				return serverRoleProvider.InstallationRole;
			}
		}

		/// <summary>
		/// Is recovery data present.
		/// </summary>
		public bool IsRecoveryDataPresent
		{
			get
			{
				return recoveryDataProvider.IsDataPresent();
			}
		}

		public IEnumerable<ValteMex.Administration.ProductCatalog.Model.ProductModel> InstalledProducts
		{
			get
			{
				return currentSetupInfo.Products;
			}
		}

		public IEnumerable<ValteMex.Administration.ProductCatalog.Model.ProductModel> InstalledComponents
		{
			get { return currentSetupInfo.Components; }
		}

		public bool IsBetaInstaller
		{
			get
			{
				// For upgrades an already installed beta also counts; otherwise only the
				// configured product stage decides. Options must be set before this is read.
				if (InstallationWorkflowType == InstallationWorkflow.Upgrade)
				{
					return systemInfoCollector.IsBetaInstalled() || Options.ProductStage == ProductStage.Beta;
				}
				return Options.ProductStage == ProductStage.Beta;
			}
		}

		public IEnumerable<NamedProductVersion> ProductsToInstall
		{
			get
			{
				// The refresh lock is held only while the field reference is read and is released
				// before the caller enumerates the returned sequence.
				using (refreshService.LockRefresh())
				{
					return productsToInstall;
				}
			}
			set { productsToInstall = value; }
		}

		public IEnumerable<NamedProductVersion> ProductsToUpgrade
		{
			get
			{
				using (refreshService.LockRefresh())
				{
					return productsToUpgrade;
				}
			}
			set { productsToUpgrade = value; }
		}

		public bool IsBundleInstalled
		{
			get
			{
				// True if at least one installed product has type Bundle; an empty product list
				// gives false.
				return this.InstalledProducts.Any(product => product.Type == PackageType.Bundle);
			}
		}

		public bool GetPackagesFromInjectedMainAddressFailed { get; set; }

		public bool RebootRequired { get; set; }

		public bool IsNetFlowStorageRemoteUpgradeNeeded { get; set; }

		public bool? IsOfflinePreStaging { get; set; }

		public string UamsToken { get; set; }

		/// <summary>
		/// The refresh type is ignored: every call replaces both lists with new empty ones and
		/// leaves FeaturesToInstall and all other state as it is.
		/// </summary>
		public void Reset(RefreshType type)
		{
			productsToInstall = new List<NamedProductVersion>();
			productsToUpgrade = new List<NamedProductVersion>();
		}

		public void ChangeInstallationRole(ServerRole newRole)
		{
			Require.NotNull(newRole, nameof(newRole));

			serverRoleProvider.InstallationRole = newRole;
			// Reports InstallationRole rather than newRole; while recovery should be performed
			// that getter substitutes the recovered role, so the reported role can differ from the
			// requested one.
			this.ReportInstallTypeChange(InstallationRole);
		}

		/// <summary>
		///     Returns the detected products locale.
		///     Returns default, if nothing is detected.
		/// </summary>
		/// <returns>detected products locale.</returns>
		private string GetProductsOrDefaultLocale()
		{
			String locales = productLanguageDetector.GetInstalledProductsLocale();
			if (String.IsNullOrWhiteSpace(locales))
			{
				// Null, empty or whitespace-only detection results fall back to the default
				// locale.
				return ProductLanguageDetector.DefaultProductsLocale;
			}
			return locales;
		}

		/// <summary>
		/// Send new event, when OrionServerType is supplied.
		/// Suppress event, if it's not used.
		/// </summary>
		/// <param name="newRole">New server role to send to OIP.</param>
		private void ReportInstallTypeChange(ServerRole newRole)
		{
			// A null role sends nothing; otherwise exactly two events go out, the server type name
			// and the IsHa flag as "True" or "False".
			if (newRole != null)
			{
				//we want to also send response on non HA server
				this.oipHandler.SendEvent(OipStrings.InstallationType, newRole.ServerType.GetName(), true, false);
				this.oipHandler.SendEvent(OipStrings.IsStandby, newRole.IsHa.ToString(), true, false);
			}
		}
	}
}
