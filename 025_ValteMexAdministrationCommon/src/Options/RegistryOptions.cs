/*
 * Fills the provider's Values from local machine registry entries during construction, so the
 * values are present before anything binds them. It reads an endpoint base URL, an authentication
 * switch, an installer stage and an SOC marker. Each is stored under its own option key only when
 * the registry value can be read; otherwise that key is left untouched.
 */
using System;
using Microsoft.Win32;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.Options
{
    public class RegistryOptions : OptionsProviderBase
    {
        private readonly IRegistryProvider registryProvider;
        public RegistryOptions(IRegistryProvider registryProvider)
        {
            Require.NotNull(registryProvider, nameof(registryProvider));
            this.registryProvider = registryProvider;
            ReadRegistryOptions();
        }

        private void ReadRegistryOptions()
        {
            if (registryProvider.TryGetValueAsString(RegistryKeys.SubKey(RegistryKeys.OrionReg64Path, "Improvement"), "OipEndpointBaseUrl", out var endpointBaseUrl, true, RegistryHive.LocalMachine, RegistryView.Default))
            {
                Values["OipEndpointBaseUrl"] = endpointBaseUrl;
            }

            if (registryProvider.TryGetValueAsString(RegistryKeys.SubKey(RegistryKeys.OrionReg64Path, "SWA\\Authentication"), "Disable", out var disableSwaAuthenticationString, true, RegistryHive.LocalMachine, RegistryView.Default))
            {
                // Any value that is not a boolean string, such as 1 or yes, is stored as False;
                // true in any letter case is stored as True.
                bool result = bool.TryParse(disableSwaAuthenticationString, out bool disableSwaAuthentication);
                Values["DisableSwaAuthentication"] = (result && disableSwaAuthentication).ToString();
            }

            if (registryProvider.TryGetValueAsString(RegistryKeys.SubKey(RegistryKeys.OrionReg64Path,"Installer"), "ProductStage", out var productStage, true, RegistryHive.LocalMachine, RegistryView.Default))
            {
                // Only the Beta (early access) stage is passed on, and any other registry value leaves
                // ProductStage unset.
                if (ProductStage.Beta.ToString().Equals(productStage, StringComparison.OrdinalIgnoreCase))
                {
                    Values["ProductStage"] = productStage;
                }
            }

            AddOrOverrideSocOptions();
        }


		private void AddOrOverrideSocOptions()
    {
            // Stores True only for a one-byte array holding 1: {1} gives True, while {0} or {1, 0}
            // gives False. The indexer assignment replaces any IsSoc entry already present.
            if (registryProvider.TryGetValueAsByteArray(RegistryKeys.InstallerReg64Path, "IsSOC", out byte[] isSoc, true, RegistryHive.LocalMachine, RegistryView.Default))
            {
                Values["IsSoc"] = ((isSoc.Length == 1 && isSoc[0] == 1) ? true : false).ToString();
            }
        }
    }
}
