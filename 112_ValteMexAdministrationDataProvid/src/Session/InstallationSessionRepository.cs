/*
 * Reads and writes installation session rows through ISqlDatabase, each operation as a query or
 * command object. Stage and type share one column, so SetStage and SetType read the session first
 * to keep the half they do not change. Both UpdateOrionServer overloads send the same update
 * command. The hostname overload reads the row, applies the caller's changes and writes it within
 * one unit-of-work transaction.
 */
using System;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.Session
{
    public class InstallationSessionRepository : IInstallationSessionRepository
    {
        private readonly ISqlDatabase sqlDatabase;
        private readonly IUnitOfWorkFactory unitOfWorkFactory;
        private readonly ILogger logger;

        public InstallationSessionRepository(
            ISqlDatabase sqlDatabase,
            IUnitOfWorkFactory unitOfWorkFactory,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(sqlDatabase, nameof(sqlDatabase));
            Require.NotNull(unitOfWorkFactory, nameof(unitOfWorkFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.sqlDatabase = sqlDatabase;
            this.unitOfWorkFactory = unitOfWorkFactory;
            logger = loggerFactory(GetType());
        }

        /// <summary>
        /// Has no error handling, so failures from Read reach the caller, unlike in GetCurrent.
        /// </summary>
        public InstallationSession Get(int sessionId) => sqlDatabase.Read(new GetSessionSqlQuery(sessionId));

        public InstallationSession GetCurrent()
        {
            try
            {
                return sqlDatabase.Read(new GetCurrentSessionSqlQuery());
            }
            catch (Exception exception)
            {
                // Any failure is logged at Debug and turned into null, so callers can't tell a
                // missing current session from a read error.
                logger.Debug(exception.Message, exception);
                return null;
            }
        }

        /// <summary>
        /// Creates new upgrade session and returns created session with Id.
        /// </summary>
        public InstallationSession Create(InstallationParameters newSession)
        {
            // Makes two separate reads: the first returns the new id, and the second loads the
            // full row for that id.
            var sessionId = sqlDatabase.Read(new CreateSessionReturnIdSqlQuery(newSession));
            return sqlDatabase.Read(new GetSessionSqlQuery(sessionId));
        }

        public void DisableSession(int sessionId)
        {
            sqlDatabase.Execute(new DisableSessionCommand(sessionId));
            logger.Debug($"Disabled session with Id: {sessionId}");
        }

        public void SetStage(int sessionId, InstallationSessionStage stage)
        {
            logger.Info($"Setting centralized upgrade session stage to: {stage}");

            // The stored type is read first because the command writes stage and type together,
            // and passing it back keeps it. If Get returns null, the dereference throws before any
            // write.
            var sessionType = Get(sessionId).Type;

            sqlDatabase.Execute(new SetInstallationSessionStageAndTypeCommand(
                sessionId,
                stage,
                sessionType));
        }

        public void SetType(int sessionId, InstallationSessionType type)
        {
            logger.Info($"Setting centralized upgrade session type to: {type}");

            // Works like SetStage with the roles swapped: the stored stage is kept and the new
            // type is written.
            var sessionStage = Get(sessionId).Stage;

            sqlDatabase.Execute(new SetInstallationSessionStageAndTypeCommand(
                sessionId,
                sessionStage,
                type));
        }

        public void UpdateOrionServer(InstallationSessionOrionServer orionServerSession)
        {
            LogOrionServerUpdate(orionServerSession);

            // Null properties leave their columns unchanged because the command's SQL wraps each
            // value in ISNULL, and a Message over 500 characters is cut by the command's setter.
            sqlDatabase.Execute(new UpdateOrionServerCommand(orionServerSession.SessionId, orionServerSession.Name)
            {
                Download = orionServerSession.Download,
                Installation = orionServerSession.Installation,
                KeepAlive = orionServerSession.KeepAlive,
                Message = orionServerSession.Message,
                PreflightChecks = orionServerSession.PreflightChecks,
                Stage = orionServerSession.Stage,
                StageProgress = orionServerSession.StageProgress,
                PreInstallState = orionServerSession.PreInstallState
            });
        }

        public void UpdateOrionServer(string hostname, Action<InstallationSessionOrionServer> orionServerAction)
        {
            // The unit of work is connected and its transaction begun before it is passed to the
            // read and the write, so both run in that one transaction.
            using var uow = unitOfWorkFactory.Create();
            uow.Connect();
            uow.BeginTransaction();

            var orionServer = sqlDatabase.Read(new GetOrionServerSqlQuery(hostname), uow);
            // The callback changes the loaded object in place, and any field it leaves null keeps
            // its stored value. If the callback throws, Commit is never reached and the unit of
            // work is disposed without a commit.
            orionServerAction(orionServer);

            LogOrionServerUpdate(orionServer);

            var command = new UpdateOrionServerCommand(orionServer.SessionId, orionServer.Name)
            {
                Download = orionServer.Download,
                Installation = orionServer.Installation,
                KeepAlive = orionServer.KeepAlive,
                Message = orionServer.Message,
                PreflightChecks = orionServer.PreflightChecks,
                Stage = orionServer.Stage,
                StageProgress = orionServer.StageProgress,
                PreInstallState = orionServer.PreInstallState
            };
            sqlDatabase.Execute(command, uow);

            uow.Commit();
        }

        private void LogOrionServerUpdate(InstallationSessionOrionServer orionServer)
        {
            // Logged at Trace before the write, so the entry shows the intended values even if the
            // command then fails.
            logger.Trace($@"Updating orion server {orionServer.Name} to:
                    Download = {orionServer.Download},
                    Installation = {orionServer.Installation},
                    KeepAlive = {orionServer.KeepAlive},
                    Message = {orionServer.Message},
                    PreflightChecks = {orionServer.PreflightChecks},
                    Stage = {orionServer.Stage},
                    StageProgress = {orionServer.StageProgress},
                    PreInstallState = {orionServer.PreInstallState}");
        }
    }
}
