/*
 * Builds the SQL update for one server row of an installation session, matched by session id and
 * hostname. Every property except those two keys is optional: a null one leaves its column as
 * stored because each parameter is wrapped in ISNULL. Callers can therefore send only the fields
 * that changed.
 */
using System;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.Session
{
    public class UpdateOrionServerCommand : SqlDbCommand
    {
        private string message;

        public int SessionId { get; set; }
        public string Hostname { get; set; }
        public OrionServerStage? Stage { get; set; }
        public OrionServerStageProgress? StageProgress { get; set; }
        public OrionServerPreInstallState? PreInstallState { get; set; }

        public string Message
        {
            get => message;
            // Keeps at most the first 500 characters, so a 620-character message is stored as its
            // first 500, and null stays null.
            set => message = value?.Substring(0, Math.Min(value.Length, 500));
        }

        public DateTimeOffset? KeepAlive { get; set; }

        /// <summary>
        /// Unlike Message, PreflightChecks, Download and Installation have no length limit here.
        /// </summary>
        public string PreflightChecks { get; set; }

        public string Download { get; set; }

        public string Installation { get; set; }

        public UpdateOrionServerCommand(int sessionId, string hostname)
        {
            // The hostname must not be empty because it is half of the WHERE match.
            Require.NotEmpty(hostname, nameof(hostname));

            SessionId = sessionId;
            Hostname = hostname;
        }

        public override string GetSqlQuery()
        {
            // The three CAST calls make ISNULL return nvarchar(max), so long values are not cut to
            // the parameter's declared type. UpdatedOn changes on every call even if no other
            // column does. A row that does not match updates nothing and raises no error.
            return @"
                UPDATE [dbo].[SWA_InstallationSession_OrionServer]
                SET [Stage] = ISNULL(@Stage, Stage),
                    [StageProgress] = ISNULL(@StageProgress, StageProgress),
                    [PreInstallState] = ISNULL(@PreInstallState, PreInstallState),
                    [Message] = ISNULL(@Message, Message),
                    [KeepAlive] = ISNULL(@KeepAlive, KeepAlive),
                    [PreflightChecks] = ISNULL(CAST(@PreflightChecks AS nvarchar(max)), PreflightChecks),
                    [Download] = ISNULL(CAST(@Download AS nvarchar(max)), Download),
                    [Installation] = ISNULL(CAST(@Installation AS nvarchar(max)), Installation),
                    [UpdatedOn] = SYSDATETIMEOFFSET()
                WHERE [SessionId] = @SessionId AND [Hostname] = @Hostname
            ";
        }
    }
}
