/*
 * Decides whether an Orion server in an installation session has gone too long without a
 * keep-alive. The constructor reads one timeout in minutes per stage from the app settings.
 * CheckForTimeout uses the one matching the server's Download, Installation or Configuration
 * stage, but only while its stage progress is Running, Canceled or WaitingForMain.
 * IsTimeoutReached compares the last KeepAlive with the injected clock's UTC time and logs a
 * warning when the limit is met.
 */
using System;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using SystemInterface;
using SystemInterface.Configuration;

namespace ValteMex.Administration.AdminService
{
    public class KeepAliveTimeoutHandler : IKeepAliveTimeoutHandler
    {
        private readonly IDateTime dateTime;
        private readonly ILogger logger;
        private readonly int downloadKeepAliveTimeoutMinutes;
        private readonly int installationKeepAliveTimeoutMinutes;
        private readonly int configurationKeepAliveTimeoutMinutes;

        public KeepAliveTimeoutHandler(
            IConfigurationManager configurationManager,
            IDateTime dateTime,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(configurationManager, nameof(configurationManager));
            Require.NotNull(dateTime, nameof(dateTime));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.dateTime = dateTime;
            logger = loggerFactory(GetType());
            // A missing or non-numeric setting leaves the field at 0, which IsTimeoutReached
            // treats as no timeout for that stage.
            int.TryParse(configurationManager.AppSettings["DownloadKeepAliveTimeoutMinutes"], out downloadKeepAliveTimeoutMinutes);
            int.TryParse(configurationManager.AppSettings["InstallationKeepAliveTimeoutMinutes"], out installationKeepAliveTimeoutMinutes);
            int.TryParse(configurationManager.AppSettings["ConfigurationKeepAliveTimeoutMinutes"], out configurationKeepAliveTimeoutMinutes);
        }

        public bool CheckForTimeout(InstallationSessionOrionServer orionServer)
        {
            if (IsInProperStageProgress(orionServer))
            {
                switch (orionServer.Stage)
                {
                    case OrionServerStage.Download:
                        return IsTimeoutReached(orionServer, downloadKeepAliveTimeoutMinutes);
                    case OrionServerStage.Installation:
                        return IsTimeoutReached(orionServer, installationKeepAliveTimeoutMinutes);
                    case OrionServerStage.Configuration:
                        return IsTimeoutReached(orionServer, configurationKeepAliveTimeoutMinutes);
                }
            }

            // Any other stage or stage progress never times out.
            return false;
        }

        private static bool IsInProperStageProgress(InstallationSessionOrionServer orionServer)
        {
            return orionServer.StageProgress == OrionServerStageProgress.Running
                   || orionServer.StageProgress == OrionServerStageProgress.Canceled
                   || orionServer.StageProgress == OrionServerStageProgress.WaitingForMain;
        }

        private bool IsTimeoutReached(InstallationSessionOrionServer orionServer, int timeoutValue)
        {
            // A null KeepAlive never times out.
            if (orionServer.KeepAlive != null && timeoutValue > 0)
            {
                // KeepAlive must be in UTC for this difference to be right. With a 30-minute limit
                // and a last keep-alive 31 minutes ago, 31 >= 30 returns true, and exactly 30
                // minutes also counts as a timeout.
                if ((dateTime.UtcNow.DateTimeInstance - orionServer.KeepAlive.Value).TotalMinutes >= timeoutValue)
                {
                    logger.Warn($"KeepAlive Timeout reached. OrionServerStage: {orionServer.Stage}, Timeout value: {timeoutValue}, Last OrionServer KeepAlive: {orionServer.KeepAlive}");
                    return true;
                }
            }

            return false;
        }
    }
}
