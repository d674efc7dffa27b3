using System;

namespace ValteMex.Administration.Contract.AdminService.Session
{
    /// <summary>
    /// Data access layer for <see cref="InstallationSession"/>
    /// </summary>
    public interface IInstallationSessionRepository
    {
        /// <summary>
        /// Gets session by its id
        /// </summary>
        /// <param name="sessionId">id of the session</param>
        /// <returns>Installation session</returns>
        InstallationSession Get(int sessionId);

        /// <summary>
        /// Gets last session
        /// </summary>
        /// <returns>Installation session</returns>
        InstallationSession GetCurrent();

        /// <summary>
        /// Creates new session that is not yet persistent
        /// </summary>
        /// <returns>
        /// Installation session
        /// </returns>
        InstallationSession Create(InstallationParameters newSession);

        /// <summary>
        /// Sessions are disabled by id rather than deleted.
        /// </summary>
        void DisableSession(int sessionId);

        /// <summary>
        /// Stage and type are set by session id, so the caller does not need to hold the session
        /// object.
        /// </summary>
        void SetStage(int sessionId, InstallationSessionStage stage);
        void SetType(int sessionId, InstallationSessionType type);

        /// <summary>
        /// Writes back a per-server record that the caller has already changed.
        /// </summary>
        void UpdateOrionServer(InstallationSessionOrionServer orionServerSession);

        /// <summary>
        /// Looks up the per-server record by host name and applies the action to it, so the caller
        /// never handles the lookup itself.
        /// </summary>
        void UpdateOrionServer(string hostname, Action<InstallationSessionOrionServer> orionServerAction);
    }
}
