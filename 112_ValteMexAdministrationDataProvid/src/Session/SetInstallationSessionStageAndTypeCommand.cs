/*
 * Builds the SQL that writes a session's stage and type into the single Stage column of the row
 * with the matching Id. The constructor merges the two into one string through CombineWithType,
 * and the update also sets StageChangedOn to the database server's current time.
 */
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.DataProviders.Extensions;
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.Session
{
    public class SetInstallationSessionStageAndTypeCommand : SqlDbCommand
    {
        public int SessionId { get; private set; }
        public string InstallationSessionStageAndType { get; private set; }

        public SetInstallationSessionStageAndTypeCommand(
            int sessionId,
            InstallationSessionStage stage,
            InstallationSessionType type)
        {
            SessionId = sessionId;
            InstallationSessionStageAndType = stage.CombineWithType(type);
        }

        public override string GetSqlQuery()
        {
            return @"
            UPDATE [dbo].[SWA_InstallationSession]
            SET [Stage] = @InstallationSessionStageAndType, [StageChangedOn] = SYSDATETIMEOFFSET()
            WHERE [Id] = @SessionId
            ";
        }
    }
}
