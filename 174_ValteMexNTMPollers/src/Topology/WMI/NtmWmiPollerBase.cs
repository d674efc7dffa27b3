/*
 * Shared base for WMI pollers that read hardware properties and decide support by the machine's
 * manufacturer. The public DoInventory validates global settings, node settings and a
 * username/password credential onto the instance, then calls the virtual DoInventory. That
 * overload compares the manufacturer read from Win32_ComputerSystem with _targetManufacturer.
 * Subclasses set the protected fields in their constructors to choose the poller type, namespace,
 * class and property.
 */
using System;
using System.Management;
using ValteMex.Net.WMI;
using ValteMex.NTM.Pollers.Topology.Results;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.WMI;

namespace ValteMex.NTM.Pollers.Topology.WMI
{
    public abstract class NtmWmiPollerBase : WmiPollerBase, IInventory
    {
        protected string _pollerType;
        protected string _targetManufacturer = null;
        protected string _wmiClass;
        protected string _wmiObjectName;
        protected string _wmiRootNameSpace = @"root\cimv2";
        public string PollerType => _pollerType;

        /// <summary>
        /// Every subclass reports NtmSerialNumberResult as its result type.
        /// </summary>
        public override PollerDescription Description
        {
            get
            {
                return new PollerDescription()
                {
                    PollerType = this._pollerType,
                    ResultType = typeof(NtmSerialNumberResult).Name
                };
            }
        }

        public InventoryResultBase DoInventory(GlobalSettingsBase globalSettings, SettingsBase nodeSettings, InventorySettingsBase inventorySettings, Credential credentials)
        {
            Globals = SettingsHelper.ValidateGlobalSettings<WmiGlobalSettings>(globalSettings);
            base.Settings = SettingsHelper.ValidateSettings<WmiSettings>(nodeSettings);
            base.Credentials = SettingsHelper.ValidateCredentials<UsernamePasswordCredential>(credentials);
            return this.DoInventory(inventorySettings);
        }

        /// <summary>
        /// Returns the first row's property trimmed. If there is no row, or the value is null or
        /// not a string, it returns an empty string; the using block still disposes the reader on
        /// the early return.
        /// </summary>
        protected string ReadWmiPropertyValue(string wmiNamespace, string wmiClass, string wmiProperty)
        {
            var query = WmiQueryBuilder.GetSelectQuery(wmiClass, new[] { wmiProperty });
            var request = CreateWmiRequest(query);
            request.RootNamespace = wmiNamespace;
            using (var data = Manager.Query(request))
                while (data.Read())
                {
                    return ((data[wmiProperty] as string) ?? string.Empty).Trim();
                }
            return string.Empty;
        }

        /// <summary>
        /// Each access runs a new WMI query and always reads root\cimv2, whatever _wmiRootNameSpace
        /// holds.
        /// </summary>
        protected string Manufacturer
        {
            get
            {
                return this.ReadWmiPropertyValue(@"root\cimv2", "Win32_ComputerSystem", "Manufacturer");
            }
        }

        protected virtual InventoryPollerResult DoInventory(InventorySettingsBase inventorySettings)
        {
            try
            {
                // The match is exact apart from case, so "hp" matches "HP" but "Hewlett-Packard"
                // does not. A null _targetManufacturer or a failed query throws, and both are
                // reported as not supported.
                if (_targetManufacturer.ToLower().Equals(Manufacturer.ToLower()))
                    return InventoryPollerResult.SupportedResult;
                else
                    return InventoryPollerResult.NotSupportedResult;
            }
            catch (Exception)
            {
                return InventoryPollerResult.NotSupportedResult;
            }
        }
    }
}
