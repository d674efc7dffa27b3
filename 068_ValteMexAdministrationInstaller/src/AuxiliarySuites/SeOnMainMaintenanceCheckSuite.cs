/*
 * Produces an optional update-time warning when the core product's commercial license maintenance
 * ends before the release date of the item being installed. The single check function runs only on
 * a machine whose role is not a scalability engine, and only when more than the one additional
 * poller is known. It reads the release date from the install chain and then asks
 * HasScalabilityEngineMaintenance to compare that date against the core licenses. The result is
 * either an empty issue array or one translated maintenance issue.
 */
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using System;
using System.Linq;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
	public class SeOnMainMaintenanceCheckSuite : DiagnosticSuiteBase
	{
		private readonly IServerRoleProvider serverRoleProvider;

		private readonly ITranslator translator;

		private readonly ILicensesByServerRoleProvider licensesByServerRoleProvider;

		private readonly IOrionServersProvider orionServersProvider;

		private readonly ILogger logger;

		public override string DisplayName
		{
			get
			{
				return translator.Translate("The license on the Additional Polling Engine/Additional Website has expired");
			}
		}

		public override bool IsMandatory
		{
			get
			{
				return false;
			}
		}

		public override ExecutionScenario ExecutionScenario
		{
			get
			{
				return ExecutionScenario.Update;
			}
		}

		public SeOnMainMaintenanceCheckSuite(IOrionServersProvider orionServersProvider, ITranslator translator, IServerRoleProvider serverRoleProvider, ILicensesByServerRoleProvider licensesByServerRoleProvider, Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(orionServersProvider, "orionServersProvider");
			Require.NotNull(translator, "translator");
			Require.NotNull(licensesByServerRoleProvider, "licensesByServerRoleProvider");
			Require.NotNull(loggerFactory, "loggerFactory");
			this.orionServersProvider = orionServersProvider;
			this.translator = translator;
			this.serverRoleProvider = serverRoleProvider;
			this.licensesByServerRoleProvider = licensesByServerRoleProvider;
			// The logger is created for the runtime type, so a derived class logs under its own
			// type rather than this one.
			logger = loggerFactory(GetType());
		}

		protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
		{
			// The base class takes this delegate and runs it against the install chain; the method
			// group binds to this instance, so it shares the injected providers.
			return DoScalabilityEngineMaintenanceCheck;
		}

		private ICustomerIssue[] DoScalabilityEngineMaintenanceCheck(InstallChainModel installChainModel)
		{
			// A scalability engine itself skips the check and reports nothing.
			if (serverRoleProvider.InstallationRole.IsScalabilityEngine)
			{
				return new ICustomerIssue[0];
			}
			// The servers are materialised once so that Length and Any below enumerate the same
			// data.
			OrionServer[] array = orionServersProvider.GetOrionServers().ToArrayIfNeeded();
			// Exactly one known server, and that server an additional poller, means there is
			// nothing to warn about; with two servers, or one of another type, the check goes on.
			if (array.Length == 1 && array.Any((OrionServer x) => x.Type == OrionServerType.AdditionalPoller))
			{
				return new ICustomerIssue[0];
			}
			// The release date comes from the first chain item whose product id matches
			// case-insensitively; if there is no such item, or its model or date is null, the
			// current time is used instead.
			DateTime releaseDate = installChainModel.InstallChain.FirstOrDefault((InstallChainItem i) => i.ProductId.EqualsIgnoreCase("Observability"))?.Model?.ReleaseDate ?? DateTime.Now;
			if (HasScalabilityEngineMaintenance(releaseDate))
			{
				return new ICustomerIssue[0];
			}
            // FinishTime carries the release date that was compared against, not the time of the
            // check.
            return new ICustomerIssue[1]
            {
                new CustomerIssue()
                {
                    Name = translator.Translate("The license on the Additional Polling Engine/Additional Website has expired"),
                    Description = translator.Translate("You can't resume with the upgrade, because the Additional Polling Engine/Additional Website will not be operational and cannot be upgraded unless the license is renewed."),
                    Resolution = translator.Translate("Upgrade the license maintenance for your Additional Polling Engine/Additional Website."),
                    FinishTime = releaseDate,
                    IsKnownUpgradeIssue = true,
                    IsMaintenanceIssue = true,
                    IsPossibleUpgradeIssue = false
                }
            };
        }

		/// <summary>
		/// Returns false only when a commercial core license has maintenance ending before
		/// releaseDate; every other outcome returns true.
		/// </summary>
		private bool HasScalabilityEngineMaintenance(DateTime releaseDate)
		{
			// Only licenses whose product name equals "CORE", ignoring case, are taken into
			// account.
			LicenseDetailModel[] array = (from x in licensesByServerRoleProvider.GetAllLicenses().ToArrayIfNeeded()
				where IsCore(x.ProductName)
				select x).ToArrayIfNeeded();
			LicenseDetailModel[] array2 = (from x in array
				where x.IsCommercial()
				select x).ToArrayIfNeeded();
			if (array2.Any())
			{
				// A single expired license is enough: with licenses ending one day before and one
				// day after the release date, the result is false.
				if (array2.Any((LicenseDetailModel x) => x.MaintenanceExpiration < releaseDate))
				{
					logger.Debug("Minimum one of SE commercial licenses is expired.");
					return false;
				}
				logger.Debug("All of SE commercial licenses are not expired.");
				return true;
			}
			// Evaluation licenses are checked only when there is no commercial core license, and
			// they lead to true.
			if (array.Where((LicenseDetailModel x) => x.LicenseType == LicenseTypeEnum.Evaluation).ToArrayIfNeeded().Any())
			{
				logger.Debug("There is no SE commercial licenses and there is evaluation license.");
				return true;
			}
			// With no commercial or evaluation core license at all, including an empty list, the
			// check passes.
			logger.Debug("There is no SE commercial and evaluation licenses or there is a single license which includes SE");
			return true;
		}

		private bool IsCore(string productId)
		{
			return productId.EqualsIgnoreCase("CORE");
		}
	}
}
