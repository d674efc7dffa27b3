/*
 * Stores local probe settings as engine properties keyed by this server. The engine id and name
 * come from engineDAL, and the server id comes from serverDAL by that name. Values are read back
 * through a SWIS query on Orion.EngineProperties. Every property access re-runs these lookups, so
 * nothing is cached between calls.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Netflow.Common
{
    public class LocalNetflowProbeConfigStorage : ILocalNetflowProbeConfigStorage
    {
        public const string PropertyAutoConfiguration = "LocalProbeAutoConfiguration";

        private readonly IEngineDAL engineDAL;
        private readonly IOrionServerDAL serverDAL;
        private readonly IGlobalSettingsDAL globalSettingsDAL;
        private readonly ISWISProxyProvider swis;

        public LocalNetflowProbeConfigStorage(ISWISProxyProvider swis, IEngineDAL engineDAL, IOrionServerDAL serverDAL, IGlobalSettingsDAL globalSettingsDAL) 
        {
            this.swis = swis ?? throw new ArgumentNullException(nameof(swis));
            this.engineDAL = engineDAL ?? throw new ArgumentNullException(nameof(engineDAL));
            this.serverDAL = serverDAL ?? throw new ArgumentNullException(nameof(serverDAL));
            this.globalSettingsDAL = globalSettingsDAL ?? throw new ArgumentNullException(nameof(globalSettingsDAL));
        }

        protected int MyEngineID => engineDAL.GetMyEngineId();

        protected string MyEngineName => engineDAL.GetEngine(MyEngineID)?.ServerName ?? string.Empty;

        /// <summary>
        /// Gives 0 when no server matches the engine's server name, so the keys then end in ".0".
        /// </summary>
        protected int OrionServerID => serverDAL.GetOrionServerByHostName(MyEngineName)?.ID ?? 0;

        /// <summary>
        /// The key carries the server id as a suffix, e.g. "Nta.ProbeNetflowSourceInstalled.5" for
        /// server 5.
        /// </summary>
        internal string PropertyProbeNetflowSourceInstalled => $"Nta.ProbeNetflowSourceInstalled.{OrionServerID}";

        internal string PropertyProbeInterfaceID => $"Nta.ProbeInterfaceID.{OrionServerID}";


        public bool ProbeNetflowSourceInstalled
        {
            get
            {
                var success = bool.TryParse(GetEngineProperty(PropertyProbeNetflowSourceInstalled), out var value);

                // A missing property yields null, TryParse then fails, and the flag reads as
                // false.
                return success && value;
            }
            // bool.ToString writes "True" or "False", which bool.TryParse in the getter reads
            // back.
            set { engineDAL.InsertEngineProperty(MyEngineID, PropertyProbeNetflowSourceInstalled, "Boolean", value.ToString()); }
        }

        public void SaveProbeInterface(int interfaceID)
        {
            // Written with UpdateEngineProperty, whereas the flag setter uses
            // InsertEngineProperty.
            engineDAL.UpdateEngineProperty(MyEngineID, PropertyProbeInterfaceID, "Number", interfaceID.ToString());
        }

        /// <summary>
        /// Only the exact setting value "1" enables auto-add; any other value, or null, reads as
        /// false.
        /// </summary>
        public bool AutoAddNetflowSource => globalSettingsDAL.GetSetting(PropertyAutoConfiguration) == "1";

        public bool TryGetProbeInterface(out int interfaceID)
        {
            if (int.TryParse(GetEngineProperty(PropertyProbeInterfaceID), out interfaceID))
            {
                return true;
            }
            // Set explicitly because TryParse leaves 0 on failure; -1 marks that no interface is
            // stored.
            interfaceID = -1;
            return false;
        }

        private string GetEngineProperty(string propertyName)
        {
            using (var proxy = swis.GetProxy())
            {
                var query = $"SELECT PropertyValue FROM Orion.EngineProperties WHERE PropertyName = @PropName AND EngineID = @EngineID";

                // Parameters are passed apart from the query text, and MyEngineID is looked up
                // again at this point.
                var dtResult = proxy.Query(query, new Dictionary<string, object> { {"PropName", propertyName }, {"EngineID", MyEngineID } });

                // Only the first column of the first row is used; when there are no rows, the
                // result is null.
                if (dtResult.Rows.Count != 0)
                    return dtResult.Rows[0][0].ToString();
            }

            return null;
        }
    }
}
