/*
 * Works out the improvement-program opt-in state during install and returns it. If the state was
 * never set, it is switched on. If it was set, true stays true. False stays false when the auto
 * opt-in flag is set or when the geolocation default is false; in every other case false is forced
 * to true. Switching on writes the three provider flags and the OIP handler, flushes the handler's
 * cache and logs participation.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using ValteMex.Administration.Common.OIP;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.OrionImprovement.Client;

    public class OipOptInSetter : IOipOptInSetter
    {
        private readonly IOipOptInProvider oipOptInProvider;
        private readonly IOipHandler oipHandler;
        private readonly IGeoLocationClient geoLocationClient;
        private readonly ILogger logger;

        public OipOptInSetter(IOipOptInProvider oipOptInProvider, IOipHandler oipHandler, IGeoLocationClient geoLocationClient, ILoggerFactory loggerFactory)
        {
            Require.NotNull(oipOptInProvider, "oipOptInProvider");
            Require.NotNull(oipHandler, "oipHandler");
            Require.NotNull(geoLocationClient, "geoLocationClient");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.oipOptInProvider = oipOptInProvider;
            this.oipHandler = oipHandler;
            this.geoLocationClient = geoLocationClient;
            this.logger = loggerFactory.Create(this);
        }

        public bool RefreshOipOptInState()
        {
            // Created on every call but used only on the two paths that switch opt-in on.
            var oipParticipationLogger = new OIPParticipationLogger("InstallerFacade");
            if (this.oipOptInProvider.GetOipSetByUser())
            {
                if (this.oipOptInProvider.GetOptIn())
                {
                    this.logger.Info("OIP OptIn is already set to \"true\" by user or auto re-opt scenario");
                    return true;
                }

                // Every automatic switch below sets this flag, so a false value found together
                // with it is kept.
                if (this.oipOptInProvider.GetOIPAutoOptIn())
                {
                    this.logger.Info("OIP OptIn is already set to \"false\" by user after auto re-opt scenario");
                    return false;
                }

                // Geolocation is queried only on this path: state set, opt-in false, auto flag not
                // set.
                var defaultOptIn = this.geoLocationClient.GetDefaultOptIn();
                if (!defaultOptIn)
                {
                    this.logger.Info("OIP OptIn is already set to \"false\" by user and not set by force re-opt scenario but default geolocation value is \"false\"");
                    return false;
                }

                this.logger.Info("OIP OptIn is already set to \"false\" and force re-opt scenario did not occur, force changing to \"true\" according to default geolocation value");
                this.SetOptInTrueAndFlush();
                oipParticipationLogger.Log(true, "OptIn changed according do geolocation default value");
                return true;
            }

            this.logger.Info("OIP OptIn has never been set, auto OptIn and set to \"true\"");
            // On a fresh install all flags become true, so the next call returns true at the first
            // check.
            this.SetOptInTrueAndFlush();
            oipParticipationLogger.Log(true, "Fresh install auto OptIn");
            return true;
        }

        private void SetOptInTrueAndFlush()
        {
            // Setting SetOipSetByUser to true sends later calls into the "already set" branch. The
            // flush comes last so it follows the handler's opt-in change.
            this.oipOptInProvider.SetOptIn(true);
            this.oipOptInProvider.SetOipSetByUser(true);
            this.oipOptInProvider.SetOIPAutoOptIn(true);
            this.oipHandler.SetOipOptIn(true);
            this.oipHandler.FlushCachedData();
        }
    }
}
