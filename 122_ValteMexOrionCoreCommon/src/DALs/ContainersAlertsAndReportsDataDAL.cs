/*
 * Looks up the stored status root cause text of a group from the alerts-and-reports table, reading
 * only the first matching row without locks and returning null when the group has no row.
 */
using System.Data;
using System.Data.SqlClient;

using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class ContainersAlertsAndReportsDataDAL : IContainersAlertsAndReportsDataDAL
    {
        public string GetGroupStatusRootCause(int groupID)
        {
            const string commandText = "SELECT TOP 1 GroupStatusRootCause FROM Containers_AlertsAndReportsData WITH (NOLOCK) WHERE GroupID = @GroupID";

            using (var cmd = SqlHelper.GetTextCommand(commandText))
            {
                cmd.Parameters.AddWithValue("@GroupID", groupID);

                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    // Stays null when the reader has no row, which is the not-found result.
                    string status = null;
                    if (reader.Read())
                    {
                        status = DatabaseFunctions.GetString(reader, "GroupStatusRootCause");
                    }
                    return (status);
                }
            }
        }
    }
}
