/*
 * Blocks an install or upgrade when the branding version carried by the installer options differs
 * from the branding version read from the registry for the installed product. The base class
 * obtains the check through GetAction, which hands back BlockCrossVendorUpgrade. That method first
 * consults the centralized upgrade provider with the host name and then the installation session
 * role, so only a server outside a centralized upgrade session and not acting as a scalability
 * engine is compared. A mismatch yields one error issue; a match, a skipped comparison or any
 * exception yields an empty array.
 */
using System;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
	/// <summary>
	///     Diagnostic suite for checking whether user tries to do branding upgrade between different vendors
	/// </summary>
	public class BrandingBlockCrossVendorUpgradeSuite : DiagnosticSuiteBase
	{
		/// <summary>
		/// All collaborators are injected and kept for the suite's lifetime; the logger is the only
		/// one built in the constructor rather than passed in ready-made.
		/// </summary>
		private readonly ILogger log;
		private readonly IOptions options;
		private readonly ITranslator translator;
		private readonly ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider;
		private readonly IRegistrySettingsWrapper registrySettingsWrapper;
		private readonly IInstallationSession installationSession;
		private readonly IHostConfiguration hostConfiguration;

		/// <summary>
		///     Diagnostic suite for checking whether user tries to do branding upgrade between different vendors
		/// </summary>
		/// <param name="loggerFactory">The logger factory.</param>
		/// <param name="translator">The translator.</param>
		/// <param name="options">Instance of options Provider.</param>
		/// <param name="centralizedUpgradeInfoProvider">The centralized upgrade info provider.</param>
		/// <param name="registrySettingsWrapper">The registry settings wrapper.</param>
		/// <param name="installationSession">The installation session.</param>
		/// <param name="hostConfiguration">The host configuration.</param>
		public BrandingBlockCrossVendorUpgradeSuite(
			Func<Type, ILogger> loggerFactory,
			ITranslator translator,
			IOptions options,
			ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider,
			IRegistrySettingsWrapper registrySettingsWrapper,
			IInstallationSession installationSession,
			IHostConfiguration hostConfiguration)
		{
			Require.NotNull(loggerFactory, nameof(loggerFactory));
			Require.NotNull(translator, nameof(translator));
			Require.NotNull(options, nameof(options));
			Require.NotNull(centralizedUpgradeInfoProvider, nameof(centralizedUpgradeInfoProvider));
			Require.NotNull(registrySettingsWrapper, nameof(registrySettingsWrapper));
			Require.NotNull(installationSession, nameof(installationSession));
			Require.NotNull(hostConfiguration, nameof(hostConfiguration));

			// The factory is called with the runtime type, so a derived class would log under its
			// own type rather than this one.
			this.log = loggerFactory.Invoke(this.GetType());
			this.translator = translator;
			this.options = options;
			this.centralizedUpgradeInfoProvider = centralizedUpgradeInfoProvider;
			this.registrySettingsWrapper = registrySettingsWrapper;
			this.installationSession = installationSession;
			this.hostConfiguration = hostConfiguration;
		}

		/// <summary>
		///     Display name, provided by the rule creator.
		/// </summary>
		public override string DisplayName
		{
			// Translated on every read; the issue built in BlockCrossVendorUpgrade reuses it as
			// its Name, so the issue title matches the suite name.
			get { return this.translator.Translate("Download correct version of installer"); }
		}

		/// <summary>
		///     Determines whether a rule is mandatory.
		/// </summary>
		public override bool IsMandatory
		{
			get { return false; }
		}

		/// <summary>
		///     Execution scenario for diagnostic suite
		/// </summary>
		public override ExecutionScenario ExecutionScenario
		{
			get { return ExecutionScenario.All; }
		}

		/// <summary>
		///  This method defines what should be done
		/// </summary>
		protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
		{
			return this.BlockCrossVendorUpgrade;
		}

		/// <summary>
		/// The chain argument is not consulted; the decision rests only on the centralized upgrade
		/// state, the session role, the installer options and the registry value.
		/// </summary>
		private ICustomerIssue[] BlockCrossVendorUpgrade(InstallChainModel chain)
		{
			try
			{
				// The centralized-upgrade query runs first; when it returns true the role check is
				// skipped and no comparison happens.
				if (!this.IsParticipateInCu() && this.IsMainPoller())
				{
					// Null on either side becomes an empty string, so a value missing on both
					// sides counts as a match, while a value missing on one side only counts as a
					// mismatch.
					string installerBrandingVersion = this.options.BrandingVersion ?? string.Empty;
					string installedBrandingVersion = this.registrySettingsWrapper.GetBrandingVersion() ?? string.Empty;

					// Ordinal and case-insensitive, so for example "ab" against "AB" is a match
					// and nothing is reported, while "ab" against "cd" produces the blocking
					// issue.
					if (!string.Equals(installerBrandingVersion, installedBrandingVersion, StringComparison.OrdinalIgnoreCase))
					{
						this.log.Debug($"Installed branding version - {installedBrandingVersion}, Installer branding version - {installerBrandingVersion}. Unsupported branding upgrade, blocking");
						return new[]
						{
							new CustomerIssue()
							{
								Name = this.DisplayName,
								Description = this.translator.Translate("Currently installed product branding version and installer branding version does not match."),
								HasKnowledgeBaseLink = false,
								FinishTime = DateTime.Now,
								IsError = true,
								IsCompatibilityIssue = false,
								IsKnownUpgradeIssue = true
							}
						};
					}
				}

				// Returned when the check is skipped or both versions match.
				return new ICustomerIssue[0];
			}
			catch (Exception ex)
			{
				// Any failure in the providers or the registry read is logged and turned into no
				// issues, so this check never blocks the run because of its own error.
				this.log.Error("Error occured during Branding Block cross-vendor upgrade check", ex);
				return new ICustomerIssue[0];
			}
		}
		private bool IsMainPoller()
		{
			// Any role that is not a scalability engine counts as the main poller here.
			return !this.installationSession.InstallationRole.IsScalabilityEngine;
		}

		private bool IsParticipateInCu()
		{
			return this.centralizedUpgradeInfoProvider.IsServerParticipateInCentralizedUpgradeSession(this.hostConfiguration.HostName);
		}
	}
}
