using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.Orion.Core.Pollers.Topology.SNMP
{
    /// <summary>
    /// Base of the SNMP topology pollers: each can also tell by an inventory whether the node
    /// supports it.
    /// </summary>
    public abstract class TopologyPollerBase : SnmpPollerBase, IInventory
    {
        protected abstract InventoryResultBase DoInventory(InventorySettingsBase inventorySettings);

        /// <summary>
        /// SNMP errors become an Error result instead of propagating to the caller.
        /// </summary>
        public virtual InventoryResultBase DoInventory(GlobalSettingsBase globalSettings, SettingsBase nodeSettings,
            InventorySettingsBase inventorySettings, Credential credentials)
        {
            Globals = SettingsHelper.ValidateGlobalSettings<SnmpGlobalSettings>(globalSettings);
            Settings = SettingsHelper.ValidateSettings<SnmpSettings>(nodeSettings);
            Credentials = SettingsHelper.ValidateCredentials<Core.Models.Credentials.SnmpCredentials>(credentials);
            try
            {
                return DoInventory(inventorySettings);
            }
            catch (SnmpResponseException ex)
            {
                return new InventoryPollerResult
                {
                    Outcome = ResultState.Error,
                    Error = new ResultError(ex.ErrorNumber, ex.Message)
                };
            }
        }

        /// <summary>
        /// Supported when a get-next on every column answers inside that column; noSuchName
        /// (31002) is not supported, other SNMP errors are thrown.
        /// </summary>
        protected InventoryPollerResult DetectOidsSupport(params string[] columnOids)
        {
            var roots = columnOids.Select(SnmpHelper.CorrectMissingDotInOID).ToList();
            try
            {
                List<Net.SNMP.COID> reply = GetNextOids(roots);
                if (reply.Count == roots.Count &&
                    !reply.Where((coid, i) => !coid.OID.StartsWith(roots[i], StringComparison.OrdinalIgnoreCase)).Any())
                {
                    return InventoryPollerResult.SupportedResult;
                }
                return InventoryPollerResult.NotSupportedResult;
            }
            catch (SnmpResponseException ex)
            {
                if (ex.ErrorNumber == SnmpResponseException.NoSuchName)
                    return InventoryPollerResult.NotSupportedResult;
                throw;
            }
        }
    }
}
