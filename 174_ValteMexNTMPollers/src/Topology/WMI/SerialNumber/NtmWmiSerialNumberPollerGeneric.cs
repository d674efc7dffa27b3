/*
 * Generic WMI serial-number poller reading Win32_SystemEnclosure, which declares itself supported
 * for any manufacturer other than HP or IBM.
 */
using ValteMex.Orion.Pollers.Framework;
using System;
using System.Management;

namespace ValteMex.NTM.Pollers.Topology.WMI.SerialNumber
{
    public class NtmWmiSerialNumberPollerGeneric : NtmWmiSerialNumberPollerBase
    {
        public NtmWmiSerialNumberPollerGeneric()
        {
            _pollerType = "N.SerialNumber.WMI.Ntm.Generic";
            this._wmiClass = "Win32_SystemEnclosure";
        }

        protected override InventoryPollerResult DoInventory(InventorySettingsBase inventorySettings)
        {
            try
            {
                // The comparison is exact apart from case, so "Dell Inc." is supported while "hp"
                // is not. Manufacturer is queried up to twice, and any failure reports not
                // supported.
                if (!Manufacturer.ToLower().Equals("HP".ToLower()) && !Manufacturer.ToLower().Equals("IBM".ToLower()))
                    return InventoryPollerResult.SupportedResult;
                else
                    return InventoryPollerResult.NotSupportedResult;
            }
            catch
            {
                return InventoryPollerResult.NotSupportedResult;
            }
        }

    }
}
