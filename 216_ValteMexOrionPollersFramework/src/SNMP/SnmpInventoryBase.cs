using System;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Pollers.Framework.SNMP
{
    /// <summary>
    /// Inventory of a group of SNMP pollers: asks each poller whether the node supports it and
    /// lists the poller types that it does.
    /// </summary>
    public abstract class SnmpInventoryBase : IInventory
    {
        protected static readonly Log log = new Log();

        protected SnmpGlobalSettings Globals { get; set; }
        protected SnmpSettings Settings { get; set; }
        protected SnmpCredentials Credentials { get; set; }

        protected abstract InventoryResultBase CreateResultInstance();

        protected abstract InventoryResultBase DoInventory(InventorySettingsBase inventorySettings);

        public InventoryResultBase DoInventory(GlobalSettingsBase globalSettings, SettingsBase nodeSettings,
            InventorySettingsBase inventorySettings, Credential credentials)
        {
            Globals = SettingsHelper.ValidateGlobalSettings<SnmpGlobalSettings>(globalSettings);
            Settings = SettingsHelper.ValidateSettings<SnmpSettings>(nodeSettings);
            Credentials = SettingsHelper.ValidateCredentials<SnmpCredentials>(credentials);
            return DoInventory(inventorySettings);
        }

        /// <summary>
        /// The first SNMP error ends the inventory with an Error result that carries it; any other
        /// failure of a poller's inventory with UnableToDetectSupportedPollers. With firstOnly the
        /// detection stops at the first poller that the node supports.
        /// </summary>
        protected InventoryResultBase DetectSupportedPollers<TPoller>(IEnumerable<TPoller> pollers, InventorySettingsBase inventorySettings, bool firstOnly = false)
            where TPoller : PollerBase, IInventory
        {
            var result = CreateResultInstance();
            var pollerTypes = new List<string>();
            try
            {
                foreach (var poller in pollers)
                {
                    var inventory = poller.DoInventory(Globals, Settings, inventorySettings, Credentials);
                    if (inventory != null && inventory.Outcome == ResultState.Success)
                    {
                        pollerTypes.Add(poller.Description.PollerType);
                        if (firstOnly)
                            break;
                    }
                }
                result.Outcome = ResultState.Success;
                result.Error = new ResultError(0);
            }
            catch (SnmpResponseException ex)
            {
                result.Outcome = ResultState.Error;
                result.Error = new ResultError(ex.ErrorNumber, ex.Message);
            }
            catch (Exception ex)
            {
                result.Outcome = ResultState.Error;
                result.Error = new ResultError((uint)ErrorCodes.UnableToDetectSupportedPollers, ex.Message);
            }

            var pollersResult = result as InventoryPollersResult;
            if (pollersResult != null)
            {
                pollersResult.PollerTypes = pollerTypes;
            }
            return result;
        }
    }
}
