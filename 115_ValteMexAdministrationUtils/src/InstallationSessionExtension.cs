/*
 * Extension methods that read an installation session. They find its main poller server, test a
 * host name against it, and provide two stage checks that return false for a null session.
 */
using System.Linq;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Utils.Extensions;

namespace ValteMex.Administration.Utils
{
    public static class InstallationSessionExtension
    {
        public static InstallationSessionOrionServer GetMainPollerServer(this InstallationSession session)
        {
            // SingleOrDefault throws if more than one server reports itself as main poller, and
            // returns null if none does.
            return session.OrionServers.SingleOrDefault(server => server.IsMainPoller());
        }

        public static bool IsMainPoller(this InstallationSession session, string hostName)
        {
            var mainPollerServer = GetMainPollerServer(session);
            // Host names compare case-insensitively, and the answer is false when there is no main
            // poller.
            return mainPollerServer != null &&
                   mainPollerServer.Name.EqualsIgnoreCase(hostName);
        }

        public static bool CatalogReloadingForbidden(this InstallationSession session)
        {
            // Reloading is forbidden whenever a session exists and its stage is anything other
            // than None.
            return session != null && session.Stage != InstallationSessionStage.None;
        }

        public static bool IsPreStagingActive(this InstallationSession session)
        {
            return session != null 
                   && session.Type == InstallationSessionType.PreStage 
                   && session.Stage == InstallationSessionStage.Restarting;
        }
    }
}
