/*
 * Reports whether the configuration wizard has completed by reading the "Completed" string from
 * the local-machine registry and parsing it as a boolean.
 */
using System;
using Microsoft.Win32;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.DataProviders
{
	public class ConfigurationWizardProvider: IConfigurationWizardProvider
	{
		private static readonly ValteMex.Logging.Log log = new ValteMex.Logging.Log();
		private readonly IRegistryProvider registryProvider;

		public ConfigurationWizardProvider( IRegistryProvider registryProvider)
		{
            Require.NotNull(registryProvider, nameof(registryProvider));

			this.registryProvider = registryProvider;
        }

		public bool IsConfigurationWizardCompleted()
		{
			try
			{
				// A read or parse failure is logged as a warning. For example, a value such as
				// "yes" is rejected by bool.Parse.
				if (registryProvider.TryGetValueAsString(
					"Software\\Wow6432Node\\ValteMex.Net\\SWNetPerfMon\\Wizard",
					"Completed",
					out string valueAsString,
					true,
					RegistryHive.LocalMachine,
					RegistryView.Default))
				{
					return bool.Parse(valueAsString);
				}
			}
			catch (Exception ex)
			{
				log.Warn("Unable to read ConfigurationWizardCompleted from registry.", ex);
			}

			// A missing value, or any failure, counts as completed.
			return true;
        }
	}
}
