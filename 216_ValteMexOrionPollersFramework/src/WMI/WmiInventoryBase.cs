using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Logging;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;

namespace ValteMex.Orion.Pollers.Framework.WMI
{
    /// <summary>
    /// Settings of a WMI inventory.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class WmiInventorySettings : InventorySettingsBase
    {
    }

    /// <summary>
    /// Inventory of a group of WMI pollers: asks each poller whether the node supports it and
    /// lists the poller types that it does.
    /// </summary>
    public abstract class WmiInventoryBase : IInventory
    {
        protected static readonly Log log = new Log();

        protected WmiGlobalSettings Globals { get; set; }
        protected WmiSettings Settings { get; set; }
        protected UsernamePasswordCredential Credentials { get; set; }

        protected abstract InventoryResultBase CreateResultInstance();

        protected abstract InventoryResultBase DoInventory(InventorySettingsBase inventorySettings);

        public InventoryResultBase DoInventory(GlobalSettingsBase globalSettings, SettingsBase nodeSettings,
            InventorySettingsBase inventorySettings, Credential credentials)
        {
            Globals = SettingsHelper.ValidateGlobalSettings<WmiGlobalSettings>(globalSettings);
            Settings = SettingsHelper.ValidateSettings<WmiSettings>(nodeSettings);
            Credentials = SettingsHelper.ValidateCredentials<UsernamePasswordCredential>(credentials);
            return DoInventory(inventorySettings);
        }

        /// <summary>
        /// With firstOnly the detection stops at the first poller that the node supports.
        /// </summary>
        protected InventoryPollersResult DetectSupportedPollers<TPoller>(IEnumerable<TPoller> pollers, InventorySettingsBase inventorySettings, bool firstOnly)
            where TPoller : PollerBase, IInventory
        {
            var result = new InventoryPollersResult();
            foreach (var poller in pollers)
            {
                var inventory = poller.DoInventory(Globals, Settings, inventorySettings, Credentials);
                if (inventory != null && inventory.Outcome == ResultState.Success)
                {
                    result.PollerTypes.Add(poller.Description.PollerType);
                    if (firstOnly)
                        break;
                }
            }
            result.Outcome = ResultState.Success;
            result.Error = new ResultError(0);
            return result;
        }
    }
}
