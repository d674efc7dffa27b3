/*
 * Manages the custom-property rows for alert configurations. The overridden properties give
 * ReportSchemaCustomPropertyDAL its table, entity and folder names. Create and Delete add or
 * remove the row for one alert, so they can be called alongside the alert itself.
 */
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class AlertConfigurationsCustomPropertyDAL : ReportSchemaCustomPropertyDAL
    {
        protected override string TableName { get { return "AlertConfigurationsCustomProperties"; } }
        protected override string TargetEntityName { get { return "Orion.AlertConfigurationsCustomProperties"; } }
        protected override string SourceEntityName { get { return "Orion.AlertConfigurations"; } }
        protected override string FolderName { get { return "AlertConfigurations"; } }

        public void Create(int alertId)
        {
            // Only AlertID is inserted, so every other custom-property column takes its database
            // default.
            var command = new SqlCommand("INSERT INTO [dbo].[AlertConfigurationsCustomProperties](AlertID) VALUES(@alertId)");
            command.Parameters.AddWithValue("@alertId", alertId);

            SqlHelper.ExecuteNonQuery(command);
        }

        public void Delete(int alertId)
        {
            // Removes every row with this AlertID, and an id with no row changes nothing.
            var command = new SqlCommand("DELETE FROM [dbo].[AlertConfigurationsCustomProperties] WHERE AlertID = @alertId");
            command.Parameters.AddWithValue("@alertId", alertId);

            SqlHelper.ExecuteNonQuery(command);
        }
    }
}
