/*
 * Deletes every row of the installation session values table as one plain SQL command, with no
 * filter.
 */
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.Session
{
    public class ClearInstallationSessionValuesCommand : SqlDbCommand
    {
        public override string GetSqlQuery()
        {
            return "DELETE FROM [dbo].[SWA_InstallationSession_Values]";
        }
    }
}
