/*
 * Checks, during an update on a scalability engine, whether the install chain holds product
 * packages that cannot be updated automatically. Those packages are split into the two products
 * allowed for manual installation and the rest. If every such package belongs to an allowed
 * product, the result is a possible-issue warning that lists one package per product with a
 * standalone-installer line for each. Otherwise a single known-issue blocker lists every
 * non-automatic package. Any other role, or a chain with no such package, yields no issue.
 */
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
	public class SeProductsCheckSuite : DiagnosticSuiteBase
	{
		private readonly ITranslator translator;

		private readonly IInstallationSession installationSession;

		/// <summary>
		/// These ids are compared to chain product ids ignoring case; they make up the allowed list
		/// that the warning path depends on.
		/// </summary>
		private readonly string[] manualInstallationProducts = new string[2] { "NTA", "PM" };

		public override string DisplayName
		{
			get
			{
				return translator.Translate("Scalability Engine Products");
			}
		}

		public override bool IsMandatory
		{
			get
			{
				return true;
			}
		}

		public override ExecutionScenario ExecutionScenario
		{
			get
			{
				return ExecutionScenario.Update;
			}
		}

		public SeProductsCheckSuite(ITranslator translator, IInstallationSession installationSession)
		{
			Require.NotNull(translator, "translator");
			Require.NotNull(installationSession, "installationSession");
			this.translator = translator;
			this.installationSession = installationSession;
		}

		protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
		{
			return SeProductsCheck;
		}

		private ICustomerIssue[] SeProductsCheck(InstallChainModel chain)
		{
			// Materialised into an array so the counts and joins later in the check all see the
			// same items.
			InstallChainItem[] nonAutomaticSteps = (from x in chain.InstallChain
				where !x.IsAutomaticUpdateAvailable && x.Type == ReleaseManagement.Model.PackageType.Product
				select x).ToArray();
			// On a machine that is not a scalability engine, or with nothing to install by hand,
			// the suite reports nothing.
			if (!installationSession.InstallationRole.IsScalabilityEngine || !nonAutomaticSteps.Any())
			{
				return new ICustomerIssue[0];
			}
			// There is one lazy query per allowed product, in the same order as
			// manualInstallationProducts; each is evaluated again every time it is enumerated,
			// which stays consistent because its source is a fixed array.
			IEnumerable<InstallChainItem>[] array = (from product in manualInstallationProducts
				select from step in nonAutomaticSteps
					where step.ProductId.Equals(product, StringComparison.InvariantCultureIgnoreCase)
					select step).ToArray();
			if (AllNonAutomaticsStepsAreAllowedInPollerInstallation(nonAutomaticSteps, array))
			{
				return CreateWarningForAllowedManualProducts(array);
			}
			return CreateBlocker(nonAutomaticSteps);
		}

		private ICustomerIssue[] CreateBlocker(InstallChainItem[] nonAutomaticSteps)
		{
			// Every non-automatic package is listed, allowed or not, as "id displayVersion" pairs
			// separated by ", ".
			string products = string.Join(", ", nonAutomaticSteps.Select((InstallChainItem y) => y.ProductId + " " + y.ProductDisplayVersion));
            return new ICustomerIssue[1]
            {
                new CustomerIssue()
                {
                    Name = DisplayName,
                    Description = translator.Translate("The following products on the primary ValteMex Platform server cannot be installed: {0}", products),
                    Resolution = translator.Translate("Update the products on your primary ValteMex Platform server to the latest versions"),
                    FinishTime = DateTime.Now,
                    IsKnownUpgradeIssue = true,
                    IsPossibleUpgradeIssue = true
                }
            };
        }

		private ICustomerIssue[] CreateWarningForAllowedManualProducts(IEnumerable<InstallChainItem>[] allowedNonAutomaticSteps)
		{
			// Only the first matching step of each allowed product is kept, and products with no
			// steps are dropped, so each product is named once.
			InstallChainItem[] products = (from x in allowedNonAutomaticSteps.Where((IEnumerable<InstallChainItem> steps) => steps.Any())
				select x.First()).ToArrayIfNeeded();
			string productNames = GetProductNames(products);
			string resolution = GetResolution(products);
            return new ICustomerIssue[1]
            {
                new CustomerIssue()
                {
                    Name = DisplayName,
                    Description = translator.Translate("{0} installed on Main Poller will not be installed automatically", productNames),
                    Resolution = resolution,
                    KnowledgeBaseLink = "https://customerportal.example/",
                    FinishTime = DateTime.Now,
                    IsKnownUpgradeIssue = false,
                    IsPossibleUpgradeIssue = true
                }
            };
        }

		/// <summary>
		/// The two allowed ids differ, so a step can match at most one of them and the sum counts
		/// each allowed step once. For steps NTA, PM and X the sum is 2 and the length is 3, so the
		/// result is false and a blocker is raised.
		/// </summary>
		private static bool AllNonAutomaticsStepsAreAllowedInPollerInstallation(InstallChainItem[] nonAutomaticSteps, IEnumerable<InstallChainItem>[] allowedNonAutomaticSteps)
		{
			return nonAutomaticSteps.Length == allowedNonAutomaticSteps.Sum((IEnumerable<InstallChainItem> stepsPerProduct) => stepsPerProduct.Count());
		}

		private static string GetResolution(InstallChainItem[] products)
		{
			// The warning path always passes at least one product, so the empty branch is only a
			// guard.
			if (!products.Any())
			{
				return string.Empty;
			}
			// Each product adds one line that ends in "\n", so the resolution text also ends in a
			// newline.
			return string.Concat(products.Select((InstallChainItem product) => "Use Standalone Installer for " + product.ProductName + ": " + product.InstallerRepository.OriginalString + "\n"));
		}

		private static string GetProductNames(InstallChainItem[] products)
		{
			if (!products.Any())
			{
				return string.Empty;
			}
			// Each name is prefixed with ", " and the first two characters are then cut off: for A
			// and B this builds ", A, B" and returns "A, B".
			return (from product in products
				select product.ProductName).Aggregate(new StringBuilder(), (StringBuilder acc, string next) => acc.Append(", ").Append(next)).ToString().Substring(2);
		}
	}
}
