/*
 * Reads high-availability pool members from SQL Server and builds PoolMember objects with their
 * network interfaces attached. Two query templates are completed with a filter through
 * string.Format: one selects member rows from HA_PoolMembersView, the other interface rows from
 * HA_PoolMemberInterfacesInfo, and each runs only if its view and tables exist. Whenever a member
 * row is mapped, its interface list comes from a separate interface query, and
 * CreatePoolMemberFromReader combines that list with the row. Lookups by host name or
 * PoolMemberInfo first resolve a member id, then reuse the lookup by id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using ValteMex.HighAvailability.Contract.Model;
using ValteMex.Data.SQL;
using ValteMex.Orion.HighAvailability.Api.Model;

namespace ValteMex.Orion.HighAvailability.Api.DataAccess
{
    public class PoolMemberReadOperationsDal : SqlDal, IPoolMemberReadOperationsDal
    {
        /// <summary>
        /// Member query template; {0} is inserted after WHERE and may also carry an ORDER BY. If
        /// the view or the HA_PoolMembers table is missing, the batch produces no result set.
        /// </summary>
        private const string SelectPoolMembers = @"IF EXISTS(SELECT * FROM [dbo].[sysobjects] WHERE id = OBJECT_ID(N'[dbo].[HA_PoolMembersView]') AND type in (N'V')) 
                                                   AND EXISTS(SELECT * FROM [dbo].[sysobjects] WHERE id = OBJECT_ID(N'dbo.HA_PoolMembers') AND type in (N'U'))
BEGIN
SELECT PoolMemberId, PoolMemberType, PoolId, HostName, ElectionPriority, Priority, PreferredStatus, PreferredStatusTimestamp, PreferredStatusRevision, Status, StatusMessage, ReasonOfFail, ReasonOfFailRevision, HeartBeat, LastHeartBeatTimestamp, PoolIdRevision
  FROM dbo.HA_PoolMembersView
 WHERE {0} 
END";

        /// <summary>
        /// Interface query template; {0} follows the FROM clause, so callers supply either a JOIN
        /// plus WHERE or a bare WHERE filter.
        /// </summary>
        private const string SelectInterfacesInfo = @"IF EXISTS(SELECT * FROM [dbo].[sysobjects] WHERE id = OBJECT_ID(N'[dbo].[HA_PoolMemberInterfacesInfo]') AND type in (N'U')) 
                                                      AND EXISTS(SELECT * FROM [dbo].[sysobjects] WHERE id = OBJECT_ID(N'dbo.HA_PoolMembers') AND type in (N'U'))
BEGIN
SELECT ii.PoolMemberId, InterfaceType, IPAddress, SubnetPrefixLength, IsDynamic
  FROM dbo.HA_PoolMemberInterfacesInfo ii
  {0} 
END";

        /// <summary>
        /// Defaults to the SqlHelper-backed storage; the other constructor accepts any
        /// ISqlDataStorage.
        /// </summary>
        public PoolMemberReadOperationsDal()
            : this(new SqlDataStorage())
        {
        }

        public PoolMemberReadOperationsDal(ISqlDataStorage sqlDataStorage) : base(sqlDataStorage)
        {
        }

        /// <summary>
        /// Runs two queries for one pool. Interface rows, joined to HA_PoolMembers by PoolId, are
        /// grouped by member id first; then member rows are read and each gets its group. Example:
        /// two interface rows for member 7 and none for member 8 give member 7 a two-item list and
        /// member 8 an empty one. A pool with no members yields an empty list.
        /// </summary>
        public IEnumerable<PoolMember> GetAllPoolMembers(int poolId)
        {
            // HA_PoolMembersView is missing InterfacesInfo necessary for overall health. That's why additional collection by querying HA_PoolMemberInterfacesInfo is needed.

            var poolMemberInterfacesInfoHash = new Dictionary<int, List<InterfaceInfo>>();
            var commandText = string.Format(SelectInterfacesInfo, "JOIN dbo.HA_PoolMembers pm ON ii.PoolMemberId = pm.PoolMemberId WHERE pm.PoolId = @poolId");
            using (var command = SqlDataStorage.GetTextCommand(commandText))
            {
                command.Parameters.AddWithValue("poolId", poolId);
                using (var reader = SqlDataStorage.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        var poolMemberId = reader.GetInt32("PoolMemberId");
                        // The list is created on the first row for a member; later rows for the
                        // same member append to it.
                        if (!poolMemberInterfacesInfoHash.TryGetValue(poolMemberId, out var poolMemberInterfacesInfo))
                        {
                            poolMemberInterfacesInfo = new List<InterfaceInfo>();
                            poolMemberInterfacesInfoHash[poolMemberId] = poolMemberInterfacesInfo;
                        }

                        var interfaceInfo = CreateInterfaceInfoFromReader(reader);
                        poolMemberInterfacesInfo.Add(interfaceInfo);
                    }
                }
            }

            var poolMembers = new List<PoolMember>();

            commandText = string.Format(SelectPoolMembers, "PoolId = @poolId");
            using (var command = SqlDataStorage.GetTextCommand(commandText))
            {
                command.Parameters.AddWithValue("poolId", poolId);
                using (var reader = SqlDataStorage.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        var poolMemberId = reader.GetInt32("PoolMemberId");
                        var poolMember = CreatePoolMemberFromReader(poolMemberInterfacesInfoHash.ContainsKey(poolMemberId)
                                ? poolMemberInterfacesInfoHash[poolMemberId]
                                : new List<InterfaceInfo>(), reader);

                        poolMembers.Add(poolMember);
                    }
                }
            }

            return poolMembers;
        }

        /// <summary>
        /// Iterator method: no query runs until the result is enumerated. It selects main-poller
        /// and standby members in any nonzero pool, ordered by host name; the enum values are
        /// inserted into the SQL by their names.
        /// </summary>
        public IEnumerable<PoolMember> GetMainServerPoolMembers()
        {
            var commandText = string.Format(SelectPoolMembers, $"PoolId<>0 AND (PoolMemberType='{OrionPoolMemberTypeEnum.MainPoller}' OR PoolMemberType='{OrionPoolMemberTypeEnum.MainPollerStandby}') ORDER BY HostName");
            DataTable table;
            using (var command = SqlDataStorage.GetTextCommand(commandText))
            {
                // All member rows are buffered into a DataTable, so the member result is fully
                // read before each row triggers its own interface query.
                table = SqlDataStorage.ExecuteDataTable(command);
            }

            using (var reader = table.CreateDataReader())
            {
                while (reader.Read())
                {
                    var poolMemberId = reader.GetInt32("PoolMemberId");
                    // One extra interface query is issued per member row.
                    yield return CreatePoolMemberFromReader(GetPoolMemberInterfacesInfo(poolMemberId), reader);
                }
            }
        }

        /// <summary>
        /// Only the host name of the info is used to find the id.
        /// </summary>
        private int? GetPoolMemberId(PoolMemberInfo poolMemberInfo)
        {
            var hostName = poolMemberInfo.HostName;
            return GetPoolMemberId(hostName);
        }

        /// <summary>
        /// Looks up the id of the member with this host name; the scalar result is cast to int?, so
        /// a null result gives null.
        /// </summary>
        private int? GetPoolMemberId(string hostName)
        {
            const string selectPoolMemberIdByPoolMemberInfo = @"IF EXISTS(SELECT * FROM [dbo].[sysobjects] WHERE id = OBJECT_ID(N'[dbo].[HA_PoolMembers]') AND type in (N'U')) BEGIN
SELECT PoolMemberId FROM dbo.HA_PoolMembers WHERE HostName = @hostName 
END";

            using (var command = SqlDataStorage.GetTextCommand(selectPoolMemberIdByPoolMemberInfo))
            {
                command.Parameters.AddWithValue("hostName", hostName);
                return (int?)SqlDataStorage.ExecuteScalar(command);
            }
        }

        /// <summary>
        /// Rejects a null info; otherwise resolves the member by its host name.
        /// </summary>
        public PoolMember GetPoolMember(PoolMemberInfo poolMemberInfo)
        {
            if (poolMemberInfo == null)
            {
                throw new ArgumentNullException(nameof(poolMemberInfo));
            }

            return GetPoolMember(poolMemberInfo.HostName);
        }

        /// <summary>
        /// Returns null when no member id is found for this host name; otherwise loads the full
        /// member by id, which takes three queries in total.
        /// </summary>
        public PoolMember GetPoolMember(string hostName)
        {
            var poolMemberIdOptional = GetPoolMemberId(hostName);

            if (poolMemberIdOptional != null)
            {
                return GetPoolMember(poolMemberIdOptional.Value);
            }

            return null;
        }

        /// <summary>
        /// Interfaces are loaded before the member row, so the interface query runs even when the
        /// id has no row; null is returned in that case.
        /// </summary>
        public PoolMember GetPoolMember(int poolMemberId)
        {
            var interfacesInfo = GetPoolMemberInterfacesInfo(poolMemberId);

            var commandText = string.Format(SelectPoolMembers, "PoolMemberId = @poolMemberId");
            using (var command = SqlDataStorage.GetTextCommand(commandText))
            {
                command.Parameters.AddWithValue("poolMemberId", poolMemberId);
                return ReadSinglePoolMember(interfacesInfo, command);
            }
        }

        /// <summary>
        /// Maps only the first row read; any further rows are ignored.
        /// </summary>
        private PoolMember ReadSinglePoolMember(IEnumerable<InterfaceInfo> interfacesInfo, SqlCommand command)
        {
            using (var reader = SqlDataStorage.ExecuteReader(command))
            {
                if (reader.Read())
                {
                    return CreatePoolMemberFromReader(interfacesInfo, reader);
                }
            }

            return null;
        }

        /// <summary>
        /// Builds one interface from the current row. IPAddress.Parse throws FormatException on
        /// text that is not an address; the prefix length is read as an int and cast to uint.
        /// </summary>
        protected static InterfaceInfo CreateInterfaceInfoFromReader(IDataReader reader)
        {
            var ipAddress = IPAddress.Parse(reader.GetString("IPAddress"));
            var interfaceType = ((InterfaceTypeEnum)reader.GetInt32("InterfaceType"));

            return new InterfaceInfo(ipAddress, interfaceType)
            {
                SubnetPrefixLength = (uint)reader.GetInt32("SubnetPrefixLength"),
                IsDynamic = reader.GetBoolean("IsDynamic")
            };
        }

        /// <summary>
        /// Maps the current member row. Nullable numeric columns fall back to 0, for example a null
        /// HeartBeat becomes 0, while ReasonOfFail, PreferredStatus and PoolId stay null when their
        /// column is null. Status, preferred status and pool id are applied through their setters
        /// together with their revision values.
        /// </summary>
        protected static PoolMember CreatePoolMemberFromReader(IEnumerable<InterfaceInfo> interfacesInfo,
            IDataReader reader)
        {
            var hostName = reader.GetString("HostName");
            var poolMemberType = reader.GetString("PoolMemberType");
            var poolMember = new PoolMember(new PoolMemberInfo(hostName, poolMemberType, interfacesInfo))
            {
                MemberId = reader.GetInt32("PoolMemberId"),
                ElectionPriority = reader.GetInt32("ElectionPriority"),
                Priority = reader.GetInt32("Priority"),
                HeartBeat = (ulong)(reader.GetNullableLong("HeartBeat") ?? 0),
                LastHeartBeatTimestamp = reader.GetDateTime("LastHeartBeatTimestamp", DateTimeKind.Utc)
            };

            var status = (PoolMemberStatusEnum)(reader.GetNullableInt32("Status") ?? 0);
            var statusMessage = reader.GetString("StatusMessage", null);
            var reason = (ReasonOfPoolMemberFail?)reader.GetNullableInt32("ReasonOfFail");
            var reasonOfFailRevision = (ulong)(reader.GetNullableLong("ReasonOfFailRevision") ?? 0);

            poolMember.SetStatus(status, statusMessage, reason, reasonOfFailRevision);
            // LastHeartBeat starts out equal to the loaded HeartBeat value.
            poolMember.LastHeartBeat = poolMember.HeartBeat;

            var preferredStatus = (PoolMemberStatusEnum?)reader.GetNullableInt32("PreferredStatus");
            var preferredStatusTimestamp = reader.GetDateTime("PreferredStatusTimestamp", DateTimeKind.Utc);
            var preferredStatusRevision = (ulong)(reader.GetNullableLong("PreferredStatusRevision") ?? 0);

            poolMember.SetPreferredStatus(preferredStatus, preferredStatusTimestamp, preferredStatusRevision);

            var poolId = reader.GetNullableInt32("PoolId");
            var poolIdRevision = (ulong)(reader.GetNullableLong("PoolIdRevision") ?? 0);

            poolMember.SetPoolId(poolId, poolIdRevision);

            return poolMember;
        }

        /// <summary>
        /// Returns the interfaces of one member, or an empty list when no rows come back.
        /// </summary>
        private IEnumerable<InterfaceInfo> GetPoolMemberInterfacesInfo(int memberId)
        {
            var interfacesInfo = new List<InterfaceInfo>();
            var commandText = string.Format(SelectInterfacesInfo, "WHERE PoolMemberId = @poolMemberId");
            using (var command = SqlDataStorage.GetTextCommand(commandText))
            {
                command.Parameters.AddWithValue("poolMemberId", memberId);

                using (var reader = SqlDataStorage.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        var interfaceInfo = CreateInterfaceInfoFromReader(reader);
                        interfacesInfo.Add(interfaceInfo);
                    }
                }
            }

            return interfacesInfo;
        }
    }
}
