using System;
using System.Linq;
using Microsoft.Win32;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
	public class SoftwareDetector : ISoftwareDetector
	{
		private readonly IRegistryProvider registryProvider;

		public SoftwareDetector(IRegistryProvider registryProvider)
		{
			Require.NotNull(registryProvider, nameof(registryProvider));

			this.registryProvider = registryProvider;
		}

	    /// <summary>
	    /// Substring match on DisplayName, so a short name can match several products; subkeys
	    /// without a DisplayName are skipped.
	    /// </summary>
	    public bool IsSoftwareInstalled(string softwareName)
        {
            // The Uninstall folder contains subfolders for the installed software (or components)
	        var key = registryProvider.GetKey(RegistryView.Default, RegistryKeys.UninstallRegPath, RegistryHive.LocalMachine);

	        if (key == null)
		        return false;

			// The installed software should have the "DisplayName" value with a name of the software
			return key.GetSubKeyNames()
		        .Select(keyName => key.OpenSubKey(keyName))
		        .Select(subkey => subkey.GetValue("DisplayName") as string)
		        .Any(displayName => displayName != null && displayName.Contains(softwareName));
        }
    }
}
