/*
 * Query that answers whether offline pre-staging is allowed: the script returns bit 1 only when
 * the core database version is at least the threshold it names and at least one host is either a
 * non-MainPoller server or an HA pool member whose type ends in Standby.
 */
using System;
using System.Data;

using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.OfflinePreStage
{
    public class IsAllowedOfflinePreStageSqlQuery : ISqlDbQuery<bool>, ISqlDbCommand
    {
        public bool IsProcedure => false;

        public string GetSqlQuery()
        {
            return @"
IF dbo.GetCoreDbVersion() >= 20180401 -- QUAKE or higher
AND (SELECT COUNT(data.Host) as serverCount FROM
                  (SELECT HostName AS Host FROM dbo.OrionServers WHERE ServerType <> 'MainPoller'
                   UNION 
				  (SELECT HostName AS Host FROM dbo.HA_PoolMembers WHERE PoolMemberType LIKE '%Standby')) AS data) > 0
  BEGIN
     SELECT CAST(1 as BIT);
  END
ELSE
  BEGIN
     SELECT CAST(0 as BIT);
  END";
        }

        public bool Read(IDataReader dataReader)
        {
            // Every branch of the script selects one row, so an empty result is treated as a read
            // failure and throws.
            if (!dataReader.Read())
            {
                throw new InvalidOperationException("Cannot get data from dbo.OrionServers or dbo.HA_PoolMembers tables");
            }

            return dataReader.GetBoolean(0);
        }
    }
}
