/*
 * Warns when the drive holding the database server is smaller than a capacity estimated from the
 * node count reported by the database data provider. DbDiskSpaceCheck, returned through GetAction,
 * counts nodes only for a non-HA main poller when options.IsSoc is false. It maps the count to a
 * size tier whose enum value is the required number of gigabytes and compares that with the
 * detected drive capacity. A shortfall produces one warning issue, and every other path returns an
 * empty array.
 */
using System;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector.Detectors;
using ValteMex.Administration.Utils.Wrappers;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
	public class DbDiskSpaceCheckSuite : DiagnosticSuiteBase
	{
		/// <summary>
		/// Untranslated text that DisplayName passes to the translator.
		/// </summary>
		public const string SuiteName = "Database server capacity requirements";
		private readonly IInstallationSession installationSession;
		private readonly IDbDriveSpaceDetector dbDiskSpaceDetector;
		private readonly IOrionDbDataProvider orionDbDataProvider;
		private readonly IOptions options;
		private readonly ITranslator translator;

		public DbDiskSpaceCheckSuite(
			IInstallationSession installationSession,
			IDbDriveSpaceDetector dbDiskSpaceDetector,
			IOrionDbDataProvider orionDbDataProvider,
			IOptions options,
			ITranslator translator)
		{
			Require.NotNull(installationSession, nameof(installationSession));
			Require.NotNull(dbDiskSpaceDetector, nameof(dbDiskSpaceDetector));
			Require.NotNull(orionDbDataProvider, nameof(orionDbDataProvider));
			Require.NotNull(options, nameof(options));
			Require.NotNull(translator, nameof(translator));

			this.installationSession = installationSession;
			this.dbDiskSpaceDetector = dbDiskSpaceDetector;
			this.orionDbDataProvider = orionDbDataProvider;
			this.options = options;
			this.translator = translator;
		}

		public override string DisplayName => translator.Translate(SuiteName);

		public override bool IsMandatory => false;

		public override ExecutionScenario ExecutionScenario => ExecutionScenario.Install;

		protected override Func<InstallChainModel, ICustomerIssue[]> GetAction() => DbDiskSpaceCheck;

		private ICustomerIssue[] DbDiskSpaceCheck(InstallChainModel installChain)
		{
			// Other server types, HA roles and IsSoc setups skip the database query and use 0,
			// which the next check treats as nothing to check.
			int nodesCount = !installationSession.InstallationRole.IsHa &&
				installationSession.InstallationRole.ServerType == OrionServerType.MainPoller &&
				!options.IsSoc
				? orionDbDataProvider.GetNodesCount()
				: 0;

			// The same early exit also covers a provider that reports zero nodes.
			if (nodesCount == 0)
			{
				return Array.Empty<ICustomerIssue>();
			}

			// The enum value is the required size in GB, so the cast yields the threshold
			// directly. Example: 500 nodes is Medium, which gives 50.
			int requiredSpace = (int)GetEnvironmentSize(nodesCount);

			IDriveSpaceWrapper dbDriveSpaceInfo = dbDiskSpaceDetector.GetDbDriveSpaceInfo();

			// A missing drive reading produces no issue, and equal capacity passes. Example: 50 GB
			// required against 40 GB of capacity goes on to the warning.
			if (dbDriveSpaceInfo == null || dbDriveSpaceInfo.CapacityInGB >= requiredSpace)
			{
				return Array.Empty<ICustomerIssue>();
			}

			string description = translator.Translate("Calculated disk capacity requirement for the database server is {0} GB.", requiredSpace);
			string resolution = translator.Translate("Make sure that your database server capacity is at least {0} GB to avoid configuration error.", requiredSpace);

			// The issue is marked IsWarning and not IsError, and it points to the requirements
			// page through KnowledgeBaseLink.
			return new ICustomerIssue[]
			{
				new CustomerIssue
				{
					Name = DisplayName,
					Description = description,
					Resolution = resolution,
					HasKnowledgeBaseLink = true,
					KnowledgeBaseLink = "https://docs.vendor.example/help/platform-requirements.htm#Database_server_(SQL_Server)_requirements",
					IsPossibleUpgradeIssue = true,
					IsWarning = true,
					IsError = false,
					FinishTime = DateTime.Now
				}
			};
		}

		/// <summary>
		/// Boundaries are inclusive: 100 nodes is Small, 101 and 1000 are Medium, 2000 is Large,
		/// and 2001 and above are ExtraLarge.
		/// </summary>
		private EnvironmentSize GetEnvironmentSize(int nodesCount)
		{
			if (nodesCount <= 100)
			{
				return EnvironmentSize.Small;
			}
			else if (nodesCount <= 1000)
			{
				return EnvironmentSize.Medium;
			}
			else if (nodesCount <= 2000)
			{
				return EnvironmentSize.Large;
			}
			else
			{
				return EnvironmentSize.ExtraLarge;
			}
		}

		/// <summary>
		/// Each value is the disk capacity in GB required for that tier, read through the cast in
		/// DbDiskSpaceCheck. Changing a number changes the warning threshold for that tier.
		/// </summary>
		private enum EnvironmentSize
		{
			Small   = 20,
			Medium  = 50,
			Large   = 100,
			ExtraLarge = 400
		}
	}
}
