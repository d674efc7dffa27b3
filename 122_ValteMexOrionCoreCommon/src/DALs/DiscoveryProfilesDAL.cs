/*
 * Reads every DiscoveryProfiles row and returns its profile and engine ID pairs. The whole result
 * is loaded into a DataTable, copied into a list and then disposed with the command.
 */
using System.Collections.Generic;
using System.Data;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
	public class DiscoveryProfilesDAL : IDiscoveryProfilesDAL
    {
        public IEnumerable<DiscoveryProfileToEngine> GetEngineForProfiles()
        {
            const string sqlRequest = "SELECT ProfileID, EngineID FROM DiscoveryProfiles";

            using (var cmd = SqlHelper.GetTextCommand(sqlRequest))
            using (DataTable dt = SqlHelper.ExecuteDataTable(cmd))
            {
                var profileEngines = new List<DiscoveryProfileToEngine>();
                foreach (DataRow row in dt.Rows)
                {
                    var profileID = row.Field<int?>("ProfileID");
                    var engineID = row.Field<int?>("EngineID");

                    // Field<int?> yields null for a NULL column, so rows missing either ID are
                    // left out.
                    if (profileID.HasValue && engineID.HasValue)
                        profileEngines.Add(new DiscoveryProfileToEngine(profileID.Value, engineID.Value));
                }

                // The list is fully built here, so it stays valid after the DataTable is disposed.
                return profileEngines;
            }
        }
	}
}
