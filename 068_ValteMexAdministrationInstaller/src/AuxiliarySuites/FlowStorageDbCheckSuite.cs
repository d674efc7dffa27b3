/*
 * In the download-only scenario, reads the InstallFeatures registry value under an installer
 * subkey of the 64-bit Orion registry path and returns one known upgrade issue when that value
 * equals STORAGE, ignoring case. Any other value, or a failed read, yields an empty array.
 */
using System;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
	internal class FlowStorageDbCheckSuite: DiagnosticSuiteBase
	{
		private readonly ITranslator translator;
		private readonly IRegistryProvider registryProvider;
		/// <summary>
		/// Both dependencies are required and are stored for the checks below.
		/// </summary>
		public FlowStorageDbCheckSuite(IRegistryProvider registryProvider, ITranslator translator)
		{
			Require.NotNull(registryProvider, nameof(registryProvider));
			Require.NotNull(translator, nameof(translator));
			this.registryProvider = registryProvider;
			this.translator = translator;
		}
		public override string DisplayName => translator.Translate("Flow Storage Database Check");

		public override bool IsMandatory => false;

		public override ExecutionScenario ExecutionScenario => ExecutionScenario.DownloadOnly;

		protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
		{
			return GetIssue;
		}

		private ICustomerIssue[] GetIssue(InstallChainModel chain)
		{
			// The && short-circuits, so the value is only compared when the registry read
			// succeeded.
			if (registryProvider.TryGetValueAsString(RegistryKeys.SubKey(RegistryKeys.OrionReg64Path, "NetFlow Traffic Analyzer Installer"),
				"InstallFeatures",
				out string result, true) && result.Equals("STORAGE", StringComparison.InvariantCultureIgnoreCase))
			{
				// A single known upgrade issue with a translated description; no resolution text
				// is set.
				return new ICustomerIssue[]
				{
					new CustomerIssue
					{
						Name = DisplayName,
						Description = translator.Translate("It is not possible to upgrade the remote NTA Flow Storage Database using ValteMex Platform Installer. You must use the stand-alone installer to upgrade the remote NTA Flow Storage Database."),
						IsKnownUpgradeIssue = true,
						FinishTime = DateTime.Now
					}
				};
			}

			// Returned when the value is missing or is not STORAGE.
			return new ICustomerIssue[]{  };
		}
	}
}
