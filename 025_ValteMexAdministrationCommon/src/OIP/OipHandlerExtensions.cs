/*
 * Maps the start, cancel and completion of an installation session to named OIP events. The
 * message is always "SessionId = " plus the id; for example, Plan session 42 gives MakePlanStarted
 * with "SessionId = 42". Every call passes forceSending = true, so these events also go out from
 * the administration service.
 */
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.Common.OIP
{
    public static class OipHandlerExtensions
    {
        public static void SendSessionStartedOipEvent(this IOipHandler oipHandler, InstallationSession session)
        {
            // Session types other than Plan, PreStage and Upgrade send nothing.
            switch (session.Type)
            {
                case InstallationSessionType.Plan:
                    oipHandler.SendEvent(OipStrings.MakePlanStarted, $"SessionId = {session.SessionId}", true, true);
                    break;
                case InstallationSessionType.PreStage:
                    oipHandler.SendEvent(OipStrings.PreStagingStarted, $"SessionId = {session.SessionId}", true, true);
                    break;
                case InstallationSessionType.Upgrade:
                    oipHandler.SendEvent(OipStrings.UpgradeOrEvalStarted, $"SessionId = {session.SessionId}", true, true);
                    break;
            }
        }

        public static void SendSessionCanceledOipEvent(this IOipHandler oipHandler, InstallationSession session, bool result)
        {
            // Nothing is sent when result is false, even though the session was canceled.
            if (result)
            {
                switch (session.Type)
                {
                    case InstallationSessionType.Plan:
                        // Cancel events report success = false, unlike the start and completion
                        // events.
                        oipHandler.SendEvent(OipStrings.MakePlanCanceled, $"SessionId = {session.SessionId}", false, true);
                        break;
                    case InstallationSessionType.PreStage:
                        oipHandler.SendEvent(OipStrings.PreStagingCanceled, $"SessionId = {session.SessionId}", false, true);
                        break;
                    // Upgrade sessions have no cancel event, so they fall through to here as well.
                    default:
                        return;
                }
            }
        }

        public static void SendSessionCompletedOipEvent(this IOipHandler oipHandler, InstallationSession session, bool result)
        {
            // Only a true result produces a completion event, so a failed completion sends
            // nothing.
            if (result)
            {
                switch (session.Type)
                {
                    case InstallationSessionType.Plan:
                        oipHandler.SendEvent(OipStrings.MakePlanCompleted, $"SessionId = {session.SessionId}", true, true);
                        break;
                    case InstallationSessionType.PreStage:
                        oipHandler.SendEvent(OipStrings.PreStagingCompleted, $"SessionId = {session.SessionId}", true, true);
                        break;
                    case InstallationSessionType.Upgrade:
                        oipHandler.SendEvent(OipStrings.UpgradeOrEvalCompleted, $"SessionId = {session.SessionId}", true, true);
                        break;
                }
            }
        }
    }
}
