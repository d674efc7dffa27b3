/*
 * Reports a warning when a server that is not the main poller has a website HTTPS binding whose
 * certificate cannot be located in the local machine store. GetAction hands the base class
 * GetCertificatesIssues, which reads the site bindings from the environment settings service and
 * asks the certificate helper to resolve each HTTPS binding's hash and store name. The translated
 * Description and Resolution properties feed a single issue object, which is built before the loop
 * and returned as soon as one HTTPS binding fails to resolve.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Wrappers;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
	/// <summary>
	///     Checks whether the certificate bound to the website exists.
	/// </summary>
	public class CertificatesCheckSuite : DiagnosticSuiteBase
	{
		private readonly ITranslator translator;
		/// <summary>
		/// The identifier begins with a non-Latin letter that looks like a Latin c; every reference
		/// must use that same character or it will not compile.
		/// </summary>
		private readonly ICertificateHelperWrapper сertificateHelper;
		private readonly IEnvironmentSettingsProviderService environmentSettingsProviderService;
		private readonly IInstallationSession installationSession;

		/// <summary>
		///     Diagnostic suite for checking whether the certificates bound to the website exist
		/// </summary>
		public CertificatesCheckSuite(
			ITranslator translator,
			ICertificateHelperWrapper сertificateHelper,
			IEnvironmentSettingsProviderService environmentSettingsProviderService,
			IInstallationSession installationSession)
		{
			Require.NotNull(translator, nameof(translator));
			Require.NotNull(сertificateHelper, nameof(сertificateHelper));
			Require.NotNull(environmentSettingsProviderService, nameof(environmentSettingsProviderService));
			Require.NotNull(installationSession, nameof(installationSession));

			this.translator = translator;
			this.сertificateHelper = сertificateHelper;
			this.environmentSettingsProviderService = environmentSettingsProviderService;
			this.installationSession = installationSession;
		}

		/// <summary>
		///     Display name, provided by the rule creator.
		/// </summary>
		public override string DisplayName
		{
			get { return translator.Translate("No certificates bound to the website were found"); }
		}

		/// <summary>
		///     Description of the issue
		/// </summary>
		public string Description
		{
			// Public so that GetCertificatesIssues can place it on the issue; it is translated on
			// each read.
			get { return translator.Translate("The website uses HTTPS but no certificate is bound to it. This causes the Configuration Wizard to fail."); }
		}

		/// <summary>
		///     Resolution of the issue
		/// </summary>
		public string Resolution
		{
			get
			{
				return translator.Translate("Update the binding for the website in the IIS Manager and assign a correct certificate to the website. "
											+ "If no HTTPS certificates are available, remove HTTPS binding and recreate it later when HTTPS certificate is available");
			}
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
			return this.GetCertificatesIssues;
		}

		private ICustomerIssue[] GetCertificatesIssues(InstallChainModel arg)
		{
			// Main poller servers are skipped entirely and get no issues; every other server type
			// goes through the binding scan.
			if (this.installationSession.InstallationRole.ServerType == OrionServerType.MainPoller)
			{
				return new ICustomerIssue[0];
			}

			// Built once up front; the only exit that reports a problem returns this single
			// instance, flagged as a warning and a possible upgrade issue.
			CustomerIssue issue = new CustomerIssue()
			{
				Name = this.DisplayName,
				Description = this.Description,
				Resolution = this.Resolution,
				HasKnowledgeBaseLink = true,
				KnowledgeBaseLink = @"https://kb.vendor.example/documentation/kbloader.aspx?kb=MT85954",
				IsKnownUpgradeIssue = false,
				IsPossibleUpgradeIssue = true,
				IsWarning = true,
				FinishTime = DateTime.Now,
			};

			foreach (WebsiteBinding binding in this.environmentSettingsProviderService.GetOrionWebsiteSettings().Bindings)
			{
				// Reset for each binding, so a certificate found for an earlier binding cannot
				// satisfy a later one.
				X509Certificate2 certificate = null;
				// Only HTTPS bindings are inspected; bindings with any other protocol are passed
				// over.
				if (binding.Protocol.Equals("https", StringComparison.OrdinalIgnoreCase))
				{
					// A null or empty hash, or a null or empty store name, skips the lookup and
					// leaves certificate null, which the next step reports as missing.
					if (binding.CertificateHash?.Length > 0 && !string.IsNullOrEmpty(binding.CertificateStoreName))
					{
						certificate = this.сertificateHelper.GetCertificate(binding.CertificateHash, binding.CertificateStoreName, StoreLocation.LocalMachine);
					}

					if (certificate == null)
					{
						// Stops at the first HTTPS binding without a resolvable certificate, so at
						// most one issue is returned however many bindings fail.
						return new[] { issue };
					}
				}
			}

			// Reached when there are no bindings, no HTTPS bindings, or every HTTPS binding
			// resolved to a certificate.
			return new ICustomerIssue[0];
		}
	}
}
