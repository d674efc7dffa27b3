/*
 * Keeps the Sites row with SiteID 0 in step with OrionSite's local name and host, and reads every
 * site row back as OrionSite objects.
 */
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Models;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class OrionSitesDAL : IOrionSitesDAL
    {
        public void ActualizeLocalSite()
        {
            // The update runs first; only when it touches no row is the local site inserted with
            // SiteID 0 and Status 1. Repeated calls therefore refresh one row rather than add
            // rows.
            const string sqlQuery =
@"
UPDATE Sites SET Name=@Name, Host=@Host
WHERE SiteID = 0

IF (@@ROWCOUNT = 0)
BEGIN
    INSERT INTO Sites(Name, Host, SiteID, Status) VALUES(@Name,@Host, 0, 1)
END";
            using (var command = SqlHelper.GetTextCommand(sqlQuery))
            {
                command.Parameters.AddWithValue("Name", OrionSite.LocalSiteName);
                command.Parameters.AddWithValue("Host", OrionSite.LocalSiteHost);

                SqlHelper.ExecuteNonQuery(command);
            }
        }

        public IEnumerable<OrionSite> GetSites()
        {
            // Selects seven columns for EntityHydrator to map onto OrionSite.
            return EntityHydrator.PopulateCollectionFromSql<OrionSite>(
                @"SELECT SiteID, Name, Host, Enabled, Website, Status, Tag FROM Sites");
        }
    }
}
