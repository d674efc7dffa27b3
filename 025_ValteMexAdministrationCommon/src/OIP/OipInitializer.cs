/*
 * Prepares the OIP client and decides whether the user opts in to sending data. It first refreshes
 * the IsExternal registry value, then writes the upload root and administration-service flag as
 * system variables, then initializes the client with the session id. Opt-in is chosen in this
 * order: an explicit option, then a choice the user saved in the registry, then a configured list
 * of domains, then a geolocation default.
 */
using System;
using System.Configuration;
using System.Linq;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils.System;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Administration.Common.OIP
{
    public class OipInitializer : IOipInitializer
    {
        private readonly IOipOptInProvider oipOptInProvider;
        private readonly IOipServerSourceUpdater oipServerSourceUpdater;
        /// <summary>
        /// Limits the geolocation lookup to five seconds.
        /// </summary>
        private readonly TimeSpan? geoLocationClientTimeout = TimeSpan.FromSeconds(5);
        private readonly ISystemVariableWriter systemVariableWriter;

        public OipInitializer(IOipOptInProvider oipOptInProvider, IOipServerSourceUpdater oipServerSourceUpdater, ISystemVariableWriter systemVariableWriter)
        {
            Require.NotNull(oipOptInProvider, nameof(oipOptInProvider));
            Require.NotNull(oipServerSourceUpdater, nameof(oipServerSourceUpdater));
            Require.NotNull(systemVariableWriter, nameof(systemVariableWriter));

            this.oipOptInProvider = oipOptInProvider;
            this.systemVariableWriter = systemVariableWriter;
            this.oipServerSourceUpdater = oipServerSourceUpdater;
        }

        public bool Initialize(OipOptions oipOptions, string currentDomain, bool isAdministrationService)
        {
            // Runs before anything else, so the registry source value is current before the client
            // is initialized.
            oipServerSourceUpdater.UpdateSource();

            var oipEndpointBaseUrl = oipOptions.OipEndpointBaseUrl;
            // Both registry values are read even when the options already give an explicit opt-in.
            var sendOip = oipOptInProvider.GetOptIn();
            var isOipSetByUser = oipOptInProvider.GetOipSetByUser();
            var sessionId = oipOptions.SessionId;
            systemVariableWriter.SetSystemVariable("_SWI_UploadServerRoot", oipEndpointBaseUrl);
            // OipHandler reads a process environment variable of this name to decide whether to
            // suppress events.
            systemVariableWriter.SetSystemVariable("_SWI_IsAdministrationService", isAdministrationService.ToString());
            OipClient.Initialize(sessionId);

            bool oipOptIn;

            if (oipOptions.OipOptIn != null)
            {
                oipOptIn = oipOptions.OipOptIn.Value;
            }
            else if (isOipSetByUser)
            {
                oipOptIn = sendOip;
            }
            else
            {
                // Reads a comma-separated list and trims each entry; for example, "corp.local,
                // lab.local" gives corp.local and lab.local.
                var oipAlwaysSendDataFromDomains = ConfigurationManager.AppSettings["OipAlwaysSendDataFromDomains"]?
                    .Split(',')
                    .Select(domain => domain.Trim());

                // The match is exact and case-sensitive, so Lab.Local does not match lab.local. An
                // empty domain never matches, even when a trailing comma produces an empty entry.
                oipOptIn = oipAlwaysSendDataFromDomains != null &&
                           !currentDomain.IsNullOrEmpty() &&
                           oipAlwaysSendDataFromDomains.Contains(currentDomain);

                // A network geolocation lookup runs only when no option, saved choice or domain
                // rule settles the question.
                if (!oipOptIn)
                {
                    var geoLocationClient = new GeoLocationClient(null, geoLocationClientTimeout);
                    oipOptIn = geoLocationClient.GetDefaultOptIn();
                }
            }

            return oipOptIn;
        }
    }
}
