/*
 * Ends one installation session by clearing its active flag and stamping the database server's
 * current time as its end time; an unmatched id updates no rows.
 */
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.Session
{
    public class DisableSessionCommand : SqlDbCommand
    {
        public int SessionId { get; set; }

        public DisableSessionCommand(int sessionId)
        {
            this.SessionId = sessionId;
        }

        public override string GetSqlQuery()
        {
            return @"
            UPDATE [dbo].[SWA_InstallationSession] 
            SET [IsActive] = 0, [EndedOn] = SYSDATETIMEOFFSET()
            WHERE [Id] = @SessionId
            ";
        }
    }
}
