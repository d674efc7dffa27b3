/*
 * Reports a possible upgrade issue when the machine has fewer CPU cores than a non-update item in
 * the install chain requires. GetCpuIssues reads the core count from the system info collector,
 * takes the largest minimum core count across the whole chain, and collects the items whose own
 * minimum exceeds the current count. CreateCpuError then turns those items into a message, naming
 * those affected products that the installation configurator lists as selected.
 */
using System;
using System.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.ReleaseManagement.Model;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
	/// <summary>
	///     Diagnostic suite for checking whether user has enough CPU in the environment to upgrade
	/// </summary>
	public class CpuCheckSuite : DiagnosticSuiteBase
	{
		private readonly ISystemInfoCollector systemInfoCollector;
		private readonly ITranslator translator;
		private readonly IInstallationConfigurator configurator;

		/// <summary>
		///     Diagnostic suite for checking whether user has enough CPU in the environment to upgrade
		/// </summary>
		public CpuCheckSuite(
			ISystemInfoCollector systemInfoCollector,
			ITranslator translator,
			IInstallationConfigurator configurator)
		{
			Require.NotNull(systemInfoCollector, nameof(systemInfoCollector));
			Require.NotNull(translator, nameof(translator));
			Require.NotNull(configurator, nameof(configurator));

			this.systemInfoCollector = systemInfoCollector;
			this.translator = translator;
			this.configurator = configurator;
		}

		/// <summary>
		///     Display name, provided by the rule creator.
		/// </summary>
		public override string DisplayName
		{
			get { return this.translator.Translate("Required CPU"); }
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
			get { return ExecutionScenario.Install; }
		}

		/// <summary>
		///  This method defines what should be done
		/// </summary>
		protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
		{
			return this.GetCpuIssues;
		}

		private ICustomerIssue[] GetCpuIssues(InstallChainModel chain)
		{
			// Throws InvalidOperationException when no chain has been supplied, before anything
			// else is read.
			Require.Constraint<InvalidOperationException>(() => chain != null, $"{nameof(InstallChainModel)} missing, please make sure {nameof(CpuCheckSuite)} has been initialized");

			int currentCpuCount = this.systemInfoCollector.GetCpuCount();
			// Items without a CPU specification count as needing 0 cores; an empty chain makes Max
			// throw, since Max over an empty sequence of integers has no result.
			int recommendedCpu = chain.InstallChain.Max(x => x.CpuSpecification != null ? x.CpuSpecification.MinimumCoreCount : 0);
			// For example, with 4 cores and items requiring 2, 6 and 8, the items requiring 6 and
			// 8 are collected and recommendedCpu is 8.
			InstallChainItem[] productsWithCpuErrors = chain.InstallChain.Where(x => (x.CpuSpecification != null ? x.CpuSpecification.MinimumCoreCount : 0) > currentCpuCount).ToArrayIfNeeded();

			// Only non-update items trigger the issue: in the example above, if the 8-core item
			// were an update and the 6-core item not, the issue is still raised and quotes 8
			// cores; if both were updates, nothing is reported.
			if (productsWithCpuErrors.Any(x => x.Type != PackageType.Update))
			{
				return new[] { this.CreateCpuError(productsWithCpuErrors, recommendedCpu, chain) };
			}
			else
			{
				return new ICustomerIssue[0];
			}
		}

		private ICustomerIssue CreateCpuError(InstallChainItem[] productsWithCpuErrors, int minimumCpuCount, InstallChainModel chain)
		{
			string description;
			string resolution;
			// Keeps the first item per product id, so several chain items of one product count as
			// one product when choosing the message below.
			InstallChainItem[] productsToDisplay = productsWithCpuErrors
				.GroupBy(item => item.ProductId)
				.Select(x => x.First())
				.ToArrayIfNeeded();
			// Only products present in the configurator's selected list are named in the message.
			InstallChainItem[] productsMatchingSelectedProducts = productsToDisplay
				.Where(productWithError => this.configurator.SelectedProducts
							   .Any(selectedProduct => selectedProduct.ProductId == productWithError.ProductId))
				.ToArrayIfNeeded();
			
			string productNames = string.Join(", ", productsMatchingSelectedProducts
				.Select(y => y.ProductName + " " + y.ProductDisplayVersion));

			// More than one distinct product gives a generic message; a single product gives a
			// message filled in from productNames.
			if (productsToDisplay.Length > 1)
			{
				description = this.translator.Translate("Your environment does not meet the minimum CPU requirements for ValteMex Platform.");
			}
			else
			{
				description = this.translator.Translate("Your environment does not meet the minimum CPU requirements for {0}.", productNames);
			}

			// The core count quoted is the largest minimum across the whole chain, not only across
			// the failing items, so it is at least as high as any failing item's requirement.
			resolution = this.translator.Translate("Ensure that you have at least {0} CPU cores.",minimumCpuCount);

			return new CustomerIssue()
			{
				Name = this.DisplayName,
				Description = description,
				Resolution = resolution,
				IsKnownUpgradeIssue = false,
				IsPossibleUpgradeIssue = true,
				FinishTime = DateTime.Now,
			};
		}
	}
}
