using System;
using System.Collections.Generic;
using System.Text;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
	public class DatabaseCheckSuite : DiagnosticSuiteBase
	{
		/// <summary>
		/// Display names for every version the checks can report; GetDbName indexes this map
		/// directly, so a DbVersions value missing here throws KeyNotFoundException when an issue
		/// is built.
		/// </summary>
		private static readonly Dictionary<DbVersions, string> databaseDisplayNames = new Dictionary<DbVersions, string>()
		{
			{ DbVersions.SQL2005, "SQL Server 2005" },
			{ DbVersions.SQL2008, "SQL Server 2008" },
			{ DbVersions.SQL2008R2, "SQL Server 2008 R2" },
			{ DbVersions.SQL2012, "SQL Server 2012" },
			{ DbVersions.SQL2014, "SQL Server 2014" },

			{ DbVersions.SQL2005SP1, "SQL Server 2005 SP1" },
			{ DbVersions.SQL2005SP2, "SQL Server 2005 SP2" },
			{ DbVersions.SQL2005SP3, "SQL Server 2005 SP3" },
			{ DbVersions.SQL2005SP4, "SQL Server 2005 SP4" },
			{ DbVersions.SQL2008SP1, "SQL Server 2008 SP1" },
			{ DbVersions.SQL2008SP2, "SQL Server 2008 SP2" },
			{ DbVersions.SQL2008SP3, "SQL Server 2008 SP3" },
			{ DbVersions.SQL2008SP4, "SQL Server 2008 SP4" },
			{ DbVersions.SQL2008R2SP1, "SQL Server 2008 R2 SP1" },
			{ DbVersions.SQL2008R2SP2, "SQL Server 2008 R2 SP2" },
			{ DbVersions.SQL2008R2SP3, "SQL Server 2008 R2 SP3" },
			{ DbVersions.SQL2012SP1, "SQL Server 2012 SP1" },
			{ DbVersions.SQL2012SP2, "SQL Server 2012 SP2" },
			{ DbVersions.SQL2012SP3, "SQL Server 2012 SP3" },
			{ DbVersions.SQL2012SP4, "SQL Server 2012 SP4" },
			{ DbVersions.SQL2014SP1, "SQL Server 2014 SP1" },
			{ DbVersions.SQL2014SP2, "SQL Server 2014 SP2" },

			{ DbVersions.SQL2016, "SQL Server 2016" },
			{ DbVersions.SQL2016SP1, "SQL Server 2016 SP1" },
			{ DbVersions.SQL2016SP2, "SQL Server 2016 SP2" },
			{ DbVersions.SQL2017, "SQL Server 2017" },
			{ DbVersions.SQL2019, "SQL Server 2019" },
			{ DbVersions.SQL2022, "SQL Server 2022" },

			{ DbVersions.Oracle112, "Oracle 11.1" },
			{ DbVersions.Oracle112, "Oracle 11.2" },
			{ DbVersions.Oracle121, "Oracle 12.1" },

			{ DbVersions.Undetected, "Undetected" }
		};

		private readonly ITranslator translator;
		private readonly IInstallChainEnvironmentCompatibilityChecker installChainDbOsCompatibilityChecker;
		private readonly ISystemInfoCollector systemInfoCollector;

		public DatabaseCheckSuite(
			ITranslator translator,
			IInstallChainEnvironmentCompatibilityChecker installChainDbOsCompatibilityChecker,
			ISystemInfoCollector systemInfoCollector)
		{
			Require.NotNull(translator, nameof(translator));
			Require.NotNull(installChainDbOsCompatibilityChecker, nameof(installChainDbOsCompatibilityChecker));
			Require.NotNull(systemInfoCollector, nameof(systemInfoCollector));

			this.translator = translator;
			this.installChainDbOsCompatibilityChecker = installChainDbOsCompatibilityChecker;
			this.systemInfoCollector = systemInfoCollector;
		}

		public override string DisplayName => translator.Translate("ValteMex Platform Database System Requirements");

		public override bool IsMandatory => false;

		public override ExecutionScenario ExecutionScenario => ExecutionScenario.Install;

		protected override Func<InstallChainModel, ICustomerIssue[]> GetAction() => GetDbIssues;

		/// <summary>
		/// Returns no issues when the detected database suits the install chain; otherwise exactly
		/// one issue, chosen in the order newer-than-supported, incompatible, then not detected.
		/// </summary>
		private ICustomerIssue[] GetDbIssues(InstallChainModel chain)
		{
			// Fails with InvalidOperationException instead of a NullReferenceException further
			// down when the suite runs without a chain.
			Require.Constraint<InvalidOperationException>(() => chain != null, "InstallChainModel missing, please make sure DatabaseCheckSuite has been initialized");

			DbVersions installedOrionDatabase = systemInfoCollector.GetInstalledOrionDatabase();

			if (installChainDbOsCompatibilityChecker.IsDbCompatible(chain.InstallChain.AsReadOnly(), installedOrionDatabase))
			{
				return Array.Empty<ICustomerIssue>();
			}

			// Checked before the supported list is fetched, so a server newer than any known
			// version gets the softer "may not be supported" issue rather than an incompatibility
			// report.
			if (systemInfoCollector.GetDatabaseVersionSupportState() == VersionSupportState.Newer)
			{
				return CreateNewerDatabaseIssue();
			}

			var supportedDatabases = installChainDbOsCompatibilityChecker.GetCompatibleDatabases(chain.InstallChain.AsReadOnly());

			// Undetected is a DbVersions value of its own, so it has to be told apart here to get
			// the "not detected" wording instead of naming "Undetected" as the installed database.
			if (installedOrionDatabase != DbVersions.Undetected)
			{
				return CreateIncompatibileDatabaseIssue(supportedDatabases, installedOrionDatabase, chain);
			}

			return CreateNoDatabaseDetectedIssue(supportedDatabases);
		}

		/// <summary>
		/// A null or empty supported list means no database version fits the chain, so the
		/// resolution says the platform cannot share the server instead of listing upgrade targets.
		/// </summary>
		private ICustomerIssue[] CreateIncompatibileDatabaseIssue(
			IReadOnlyCollection<DbVersions> supportedDatabases,
			DbVersions currentDBVersion,
			InstallChainModel chain)
		{
			var issue = new CustomerIssue
			{
				Name = translator.Translate("ValteMex Platform Database System Requirements"),
				Description = translator.Translate("Platform database: {0} does not meet the system requirements for ValteMex Platform.", GetDbName(currentDBVersion)),
				Resolution = supportedDatabases.IsNullOrEmpty()
					? translator.Translate("ValteMex Platform cannot use the same database server and cannot be installed on the same machine.")
					: translator.Translate("Upgrade your database to one of the following versions: {0} and if needed consult our migration guide for help on migrating existing installations. Learn more about the databases used by ValteMex products.", GetDbNames(supportedDatabases)),
				AdditionalLinks = new Dictionary<string, string>()
				{
					{ translator.Translate("Migration guide"), "https://docs.vendor.example/kbloader.aspx?kb=MT32735"},
					{ translator.Translate("More about databases used by modules"), "https://docs.vendor.example/kbloader.aspx?kb=MT109143"}
				},
				FinishTime = DateTime.Now,
				IsKnownUpgradeIssue = true,
				IsPossibleUpgradeIssue = true
			};

			return new ICustomerIssue[] { issue };
		}

		/// <summary>
		/// Unlike the incompatible case, this one is not marked as a known upgrade issue, since no
		/// installed database was found to compare.
		/// </summary>
		private ICustomerIssue[] CreateNoDatabaseDetectedIssue(IReadOnlyCollection<DbVersions> supportedDatabases)
		{
			ICustomerIssue[] issues = new ICustomerIssue[1];

			issues[0] = new CustomerIssue
			{
				Name = translator.Translate("Database not detected"),
				Description = translator.Translate("A database was not detected."),
				Resolution = supportedDatabases.IsNullOrEmpty()
					? translator.Translate("ValteMex Platform cannot use the same database server and cannot be installed on the same machine.")
					: translator.Translate("A database was not detected. Verify your database connection or install one of the following SQL Servers: {0}", GetDbNames(supportedDatabases)),
				FinishTime = DateTime.Now,
				IsKnownUpgradeIssue = false,
				IsPossibleUpgradeIssue = true
			};

			return issues;
		}

		/// <summary>
		/// Takes no supported list because the resolution only points to the system requirements.
		/// </summary>
		private ICustomerIssue[] CreateNewerDatabaseIssue()
		{
			var issue = new CustomerIssue
			{
				Name = translator.Translate("Unrecognized New SQL Server"),
				Description = translator.Translate("The SQL Server may not be supported and could cause issues"),
				Resolution = translator.Translate("Your SQL Server is not supported. You can continue with the installation but ValteMex Platform may not work correctly. See system requirements for a list of supported SQL Servers."),
				FinishTime = DateTime.Now,
				IsKnownUpgradeIssue = false,
				IsPossibleUpgradeIssue = true
			};

			return new ICustomerIssue[] { issue };
		}

		internal static string GetDbName(DbVersions databaseVersion)
		{
			return databaseDisplayNames[databaseVersion];
		}

		/// <summary>
		/// Joins names with ", ", e.g. {SqlServer2016, SqlServer2017} gives "SQL Server 2016, SQL
		/// Server 2017". Callers pass only non-empty collections: with none, Length - 2 is -2 and
		/// ToString throws ArgumentOutOfRangeException.
		/// </summary>
		internal static string GetDbNames(IEnumerable<DbVersions> supportedDatabases)
		{
			StringBuilder builder = new StringBuilder();
			foreach (DbVersions db in supportedDatabases)
			{
				builder.AppendFormat("{0}, ", GetDbName(db));
			}
			// Cuts the trailing ", " left by the last iteration.
			return builder.ToString(0, builder.Length - 2);
		}
	}
}
