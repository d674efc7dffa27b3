using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using ValteMex.Net.WMI;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.WMI;
using ValteMex.VIM.Pollers.HyperV.Results;
using ValteMex.VIM.Pollers.HyperV.Settings;

namespace ValteMex.VIM.Pollers.HyperV.Settings
{
    public class HyperVInventorySettings : InventorySettingsBase
    {
    }
}

namespace ValteMex.VIM.Pollers.HyperV.Results
{
    /// <summary>
    /// The addresses of the guests that a Hyper-V host runs.
    /// </summary>
    public class HyperVInventoryResult : InventoryResultBase
    {
        public IEnumerable<string> IpAdresses { get; set; } = new List<string>();
    }
}

namespace ValteMex.VIM.Pollers.HyperV.WMI
{
    /// <summary>
    /// Asks a Windows host over WMI whether it runs Hyper-V (the virtualization namespace answers).
    /// </summary>
    public abstract class HyperVPollerBase
    {
        protected const string VirtualizationNamespace = @"root\virtualization\v2";

        public bool IsHyperVSupported(GlobalSettingsBase globalSettings, SettingsBase settings, Credential credentials)
        {
            try
            {
                using (var reader = Query(globalSettings, settings, credentials, "Msvm_VirtualSystemManagementService", new[] { "Name" }))
                {
                    return reader.Read();
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected static IDataReader Query(GlobalSettingsBase globalSettings, SettingsBase settings, Credential credentials,
            string className, string[] properties)
        {
            var globals = SettingsHelper.ValidateGlobalSettings<WmiGlobalSettings>(globalSettings);
            var wmiSettings = SettingsHelper.ValidateSettings<WmiSettings>(settings);
            var account = SettingsHelper.ValidateCredentials<UsernamePasswordCredential>(credentials);
            var request = new WmiRequest
            {
                TargetComputer = wmiSettings.TargetIP.ToString(),
                RootNamespace = VirtualizationNamespace,
                ObjectQuery = WmiQueryBuilder.GetSelectQuery(className, properties),
                Credential = new NetworkCredential(account.Username, account.Password),
                Retries = globals.WmiRetries,
                RetryInterval = globals.WmiRetryInterval
            };
            return new WmiManager().Query(request);
        }
    }

    /// <summary>
    /// Reads the guest addresses of a Hyper-V host from its guests' network adapter configuration.
    /// </summary>
    public class HyperVPollerGeneric : HyperVPollerBase, IInventory
    {
        public InventoryResultBase DoInventory(GlobalSettingsBase globalSettings, SettingsBase nodeSettings,
            InventorySettingsBase inventorySettings, Credential credentials)
        {
            var addresses = new List<string>();
            using (var reader = Query(globalSettings, nodeSettings, credentials, "Msvm_GuestNetworkAdapterConfiguration", new[] { "IPAddresses" }))
            {
                while (reader.Read())
                {
                    var value = reader["IPAddresses"] as string[];
                    if (value != null)
                        addresses.AddRange(value);
                }
            }
            return new HyperVInventoryResult { IpAdresses = addresses, Outcome = ResultState.Success, Error = new ResultError(0) };
        }
    }
}
