using System.Collections.Generic;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Pollers.Framework.SNMP
{
    /// <summary>
    /// Base of the SNMP pollers: keeps the settings and credentials of the poll and gives the
    /// subclass get, get-next, walk and table reads against the node.
    /// </summary>
    public abstract partial class SnmpPollerBase : PollerBase
    {
        protected SnmpGlobalSettings Globals { get; set; }
        protected SnmpSettings Settings { get; set; }
        protected SnmpCredentials Credentials { get; set; }

        protected abstract PollerResultBase DoPoll(PollerSettingsBase pollerSettings);

        /// <summary>
        /// An SNMP error that the subclass lets through becomes an Error result with its number.
        /// </summary>
        public override PollerResultBase DoPoll(GlobalSettingsBase globalSettings, SettingsBase nodeSettings,
            PollerSettingsBase pollerSettings, Credential credentials)
        {
            Globals = SettingsHelper.ValidateGlobalSettings<SnmpGlobalSettings>(globalSettings);
            Settings = SettingsHelper.ValidateSettings<SnmpSettings>(nodeSettings);
            Credentials = SettingsHelper.ValidateCredentials<SnmpCredentials>(credentials);
            try
            {
                return DoPoll(pollerSettings);
            }
            catch (SnmpResponseException ex)
            {
                log.DebugFormat("{0} on {1}: SNMP error {2} {3}", Description.PollerType, Settings.TargetIP, ex.ErrorNumber, ex.Message);
                var result = CreateResultInstance();
                result.Outcome = ResultState.Error;
                result.Error = new ResultError(ex.ErrorNumber, ex.Message);
                return result;
            }
        }

        protected COID GetOid(string oid)
        {
            return GetOids(new List<string> { oid })[0];
        }

        protected List<COID> GetOids(List<string> oids)
        {
            return SnmpHelper.Query(Globals, Settings, Credentials, SNMPQueryType.Get, oids);
        }

        protected List<COID> GetNextOid(string oid)
        {
            return GetNextOids(new List<string> { oid });
        }

        protected List<COID> GetNextOids(List<string> oids)
        {
            return SnmpHelper.Query(Globals, Settings, Credentials, SNMPQueryType.GetNext, oids);
        }

        protected List<COID> GetSubTree(string rootOid)
        {
            return SnmpHelper.GetSubTree(rootOid, Globals, Settings, Credentials);
        }

        protected COID[][] GetTable(params string[] columnOids)
        {
            return SnmpHelper.GetTable(columnOids, Globals, Settings, Credentials);
        }
    }
}
