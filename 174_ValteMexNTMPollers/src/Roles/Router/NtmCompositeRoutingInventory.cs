using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.NTM.Pollers.Roles.Router
{
    /// <summary>
    /// Finds the route table poller for a device: the pairs (poller type, OID of the table's
    /// destination column) are tried in order, and the first table that answers gives the poller.
    /// </summary>
    public class NtmCompositeRoutingInventory : IInventory
    {
        private readonly List<Tuple<string, string>> inventoryPairs;

        public NtmCompositeRoutingInventory(List<Tuple<string, string>> inventoryPairs)
        {
            if (inventoryPairs == null)
                throw new ArgumentNullException("inventoryPairs");
            this.inventoryPairs = inventoryPairs;
        }

        /// <summary>
        /// noSuchName means the table is not there; any other SNMP error ends the inventory with
        /// an Error result.
        /// </summary>
        public InventoryResultBase DoInventory(GlobalSettingsBase globalSettings, SettingsBase nodeSettings,
            InventorySettingsBase inventorySettings, Credential credentials)
        {
            var globals = SettingsHelper.ValidateGlobalSettings<SnmpGlobalSettings>(globalSettings);
            var settings = SettingsHelper.ValidateSettings<SnmpSettings>(nodeSettings);
            var snmpCredentials = SettingsHelper.ValidateCredentials<SnmpCredentials>(credentials);

            var result = new NtmRouterInventoryResult();
            try
            {
                foreach (var pair in inventoryPairs)
                {
                    string column = SnmpHelper.CorrectMissingDotInOID(pair.Item2);
                    List<Net.SNMP.COID> reply;
                    try
                    {
                        reply = SnmpHelper.Query(globals, settings, snmpCredentials, Net.SNMP.SNMPQueryType.GetNext, new[] { column });
                    }
                    catch (SnmpResponseException ex) when (ex.ErrorNumber == SnmpResponseException.NoSuchName)
                    {
                        continue;
                    }

                    if (reply.Count == 1 && reply[0].OID.StartsWith(column, StringComparison.Ordinal))
                    {
                        result.PollerTypes.Add(pair.Item1);
                        break;
                    }
                }
                result.Outcome = ResultState.Success;
            }
            catch (SnmpResponseException ex)
            {
                result.Outcome = ResultState.Error;
                result.Error = new ResultError(ex.ErrorNumber, ex.Message);
            }
            return result;
        }
    }
}
