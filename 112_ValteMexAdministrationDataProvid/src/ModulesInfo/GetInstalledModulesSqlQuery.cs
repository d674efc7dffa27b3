/*
 * Reads every row of dbo.OrionServers into one ServerInstalledModulesInfo per server, carrying the
 * Details column through as the installed-modules JSON text without parsing it.
 */
using System.Collections.Generic;
using System.Data;

using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.DataProviders.Extensions;
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.ModulesInfo
{
    public class GetInstalledModulesSqlQuery : SqlDbQuery<IEnumerable<ServerInstalledModulesInfo>>
    {
        public override string GetSqlQuery()
        {
            return @"SELECT [HostName], [ServerType], [ObservabilityVersion], [Details] FROM [dbo].[OrionServers]";
        }

        public override IEnumerable<ServerInstalledModulesInfo> Read(IDataReader dataReader)
        {
            var installedModulesInfo = new List<ServerInstalledModulesInfo>();
            // An empty table gives an empty list, never null.
            while (dataReader.Read())
            {
                // HostName is upper-cased with the invariant culture; a NULL HostName makes
                // ToUpperInvariant throw, while NULL in the other columns simply becomes null.
                installedModulesInfo.Add(
                    new ServerInstalledModulesInfo
                    {
                        HostName = dataReader.GetString("HostName").ToUpperInvariant(),
                        ServerType = dataReader.GetString("ServerType"),
                        ObservabilityVersion = dataReader.GetString("ObservabilityVersion"),
                        InstalledModulesJson = dataReader.GetString("Details"),
                    });
            }

            return installedModulesInfo;
        }
    }
}
