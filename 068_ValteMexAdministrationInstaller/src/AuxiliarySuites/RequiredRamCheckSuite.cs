/*
 * Checks whether the machine has enough RAM for the install chain and reports any shortfall as
 * customer issues. GetAction hands GetMemoryIssues to the base class. That method reads the
 * installed memory, rounds it to whole GB and compares it with each item's requirement, also
 * rounded. If any item is short, it builds one insufficient-RAM issue. During a server move it
 * also asks the database for the current memory load and adds a high-usage issue at or above the
 * threshold.
 */
using System;
using System.Linq;
using System.Text;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Contract;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
	public class RequiredRamCheckSuite : DiagnosticSuiteBase
	{
		/// <summary>
		/// The value 2^30 still fits in an int, and the conversion divides before rounding.
		/// </summary>
		private const int BytesToGbytesConvertionRatio = 1073741824; // 1024^3
		private const int MbytesToGbytesConvertionRatio = 1024;
		/// <summary>
		/// The load is compared with &gt;=, so a load of exactly 90.0 raises the issue.
		/// </summary>
		private const double MemoryPercentWarningThreshold = 90.0;

		private readonly IDiagnosticLog diagnosticLog;
		private readonly ISystemInfoCollector systemInfoCollector;
		private readonly IOrionDbDataProvider orionDbDataProvider;
		private readonly ITranslator translator;
		private readonly IInstallationSession installationSession;
		private readonly IInstallationConfigurator configurator;

		public RequiredRamCheckSuite(
			ISystemInfoCollector systemInfoCollector,
			IDiagnosticLog diagnosticLog,
			IOrionDbDataProvider orionDbDataProvider,
			ITranslator translator,
			IInstallationSession installationSession,
			IInstallationConfigurator configurator)
		{
			Require.NotNull(systemInfoCollector, nameof(systemInfoCollector));
			Require.NotNull(diagnosticLog, nameof(diagnosticLog));
			Require.NotNull(orionDbDataProvider, nameof(orionDbDataProvider));
			Require.NotNull(translator, nameof(translator));
			Require.NotNull(installationSession, nameof(installationSession));
			Require.NotNull(configurator, nameof(configurator));

			this.systemInfoCollector = systemInfoCollector;
			this.diagnosticLog = diagnosticLog;
			this.orionDbDataProvider = orionDbDataProvider;
			this.translator = translator;
			this.installationSession = installationSession;
			this.configurator = configurator;
		}

		public override string DisplayName
		{
			get { return translator.Translate("Required memory"); }
		}

		public override bool IsMandatory
		{
			get { return false; }
		}

		public override ExecutionScenario ExecutionScenario
		{
			get { return ExecutionScenario.All; }
		}

		protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
		{
			return GetMemoryIssues;
		}

		private ICustomerIssue[] GetMemoryIssues(InstallChainModel chain)
		{
			// A null chain fails with InvalidOperationException before any memory is read.
			Require.Constraint<InvalidOperationException>(() => chain != null, "InstallChainModel missing, please make sure RequiredRamCheckSuite has been initialized");

			var issues = new System.Collections.Generic.List<ICustomerIssue>();

			ulong installedMemory = systemInfoCollector.GetInstalledMemoryInBytes();
			double totalMemoryInGb = ConvertFromBytesToGb(installedMemory);

			// Both sides are rounded to whole GB with Math.Round's default to-even midpoint rule.
			// For example, 8704 MB is 8.5, which rounds to 8, so it is not flagged against 8 GB
			// installed. GroupBy then keeps only the first short item per ProductId.
			var productsThatRequireMoreMemory = chain.InstallChain
				.Where(item => ConvertFromMbytesToGb(item.RequiredMemoryMbytes) > totalMemoryInGb)
				.GroupBy(item => item.ProductId)
				.Select(group => group.First()).ToArrayIfNeeded();

			if (productsThatRequireMoreMemory.Any())
			{
				// Every OrionPackage item in the chain is picked, whether or not it is short.
				// Union merges these with the short items and drops any that compare equal under
				// the item type's default equality.
				var productsThatRequireMoreMemoryWithOipThatRequireMoreMemory = chain.InstallChain.Where(item => item.Type == ReleaseManagement.Model.PackageType.OrionPackage).ToArrayIfNeeded();

				issues.Add(GetMinimumMemoryError(productsThatRequireMoreMemory.Union(productsThatRequireMoreMemoryWithOipThatRequireMoreMemory).ToArrayIfNeeded(), totalMemoryInGb));
			}

			// The Any guard matters because Max throws on an empty sequence.
			if (installationSession.InstallationWorkflowType == Contract.ObjectModel.InstallationWorkflow.ServerMove && chain.InstallChain.Any())
			{
				// The largest requirement in the whole chain is passed on, not just the largest
				// among the short items.
				var orionMemoryIssue = GetOrionMemoryUsageIssue(chain.InstallChain.Max(x => x.RequiredMemoryMbytes), totalMemoryInGb);
				
				if (orionMemoryIssue != null)
				{
					issues.Add(orionMemoryIssue);
				}
			}

			return issues.ToArrayIfNeeded();
		}

		private ICustomerIssue GetOrionMemoryUsageIssue(int maxRequiredMemoryInMbytes, double installedMemory)
		{
			ICustomerIssue issue = null;
			// Any exception here, including one raised while building the issue, is logged at
			// debug level and turned into a null result, so the check never fails the suite.
			try
			{
				double memoryLoad = orionDbDataProvider.GetOrionRamLoadInPercent();

				if (memoryLoad >= MemoryPercentWarningThreshold)
				{
					// The cast truncates the load, so 93.7 is reported as 93.
					issue = CreateExcessiveMemoryUsageIssue((int)memoryLoad, maxRequiredMemoryInMbytes, installedMemory);
				}
			}
			catch (Exception)
			{
				diagnosticLog.Debug("Cannot connect Orion database in order to check current memory load. Check skipped");
			}

			return issue;
		}

		private ICustomerIssue CreateExcessiveMemoryUsageIssue(int memoryUsage, int maxRequiredMemoryInMbytes, double installedMemory)
		{
			var resultDescription = translator.Translate($"Your machine uses over {memoryUsage}% of its available memory.");

			StringBuilder resultMessage = new StringBuilder();
			// The full largest requirement is suggested here, for example 16384 MB gives "Add 16
			// GB", without subtracting installed memory.
			resultMessage.AppendLine(translator.Translate("Add {0} GB of RAM to your machine.", ConvertFromMbytesToGb(maxRequiredMemoryInMbytes)));
			resultMessage.AppendLine(translator.Translate("ValteMex Platform will be installed on a machine with {0} GB of RAM, which is lower than the minimum requirements.", installedMemory));

			return new CustomerIssue
			{
				Name = translator.Translate("Memory usage high"),
				Description = resultDescription,
				Resolution = resultMessage.ToString(),
				IsKnownUpgradeIssue = false,
				IsPossibleUpgradeIssue = true,
				FinishTime = DateTime.Now
			};
		}

		private ICustomerIssue GetMinimumMemoryError(InstallChainItem[] productsThatRequireMoreMemory, double installedMemory)
		{
			// Only the items whose ProductId is among the configurator's selected products get
			// their own line in the resolution.
			var productsToUpdate =
				productsThatRequireMoreMemory.Where(
					productWithIssue => configurator.SelectedProducts.Any(selectedProduct => selectedProduct.ProductId == productWithIssue.ProductId))
					.ToArrayIfNeeded();
			string issue;

			StringBuilder resultDescription = new StringBuilder();
			resultDescription.AppendLine(translator.Translate("Your machine does not have the required amount of RAM.", installedMemory));

			issue = translator.Translate("Insufficient RAM");

			StringBuilder resultMessage = new StringBuilder();
			// The maximum runs over the merged array, so OrionPackage items that were not short
			// still count.
			var requiredMemoryMbytes = productsThatRequireMoreMemory.Max(item => item.RequiredMemoryMbytes);

			// Worked example: a requirement of 16384 MB becomes 16 GB, and with 8 GB installed the
			// message says to add 8 GB.
			resultMessage.AppendLine(translator.Translate("Add {0} GB of RAM to your machine.", ConvertFromMbytesToGb(requiredMemoryMbytes) - installedMemory));
			resultMessage.AppendLine(translator.Translate("ValteMex Platform will be installed on a machine with {0} GB of RAM, which is lower than the minimum requirements.", installedMemory));

			foreach (var product in productsToUpdate)
			{
				resultMessage.AppendLine(GetMessageForProduct(product, requiredMemoryMbytes));
			}

			return new CustomerIssue
			{
				Name = issue,
				Description = resultDescription.ToString(),
				Resolution = resultMessage.ToString(),
				IsKnownUpgradeIssue = false,
				IsPossibleUpgradeIssue = true,
				FinishTime = DateTime.Now
			};
		}

		private string GetMessageForProduct(InstallChainItem product, int maxRequiredMemoryFromChain)
		{
			// OrionPackage items report the chain-wide maximum instead of their own requirement.
			var memoryRequired = product.Type == ReleaseManagement.Model.PackageType.OrionPackage ?
				ConvertFromMbytesToGb(maxRequiredMemoryFromChain) : ConvertFromMbytesToGb(product.RequiredMemoryMbytes);

			return translator.Translate("{0} - minimum of {1} GB of RAM", product.ProductName, memoryRequired) + ";";
		}

		/// <summary>
		/// Example: 17,000,000,000 bytes is about 15.83 GB, which rounds to 16.
		/// </summary>
		private static double ConvertFromBytesToGb(ulong value)
		{
			return Math.Round(Convert.ToDouble(value) / BytesToGbytesConvertionRatio);
		}

		private static double ConvertFromMbytesToGb(int value)
		{
			return Math.Round(Convert.ToDouble(value) / MbytesToGbytesConvertionRatio);
		}
	}
}
