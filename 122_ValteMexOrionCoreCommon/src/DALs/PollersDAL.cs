using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.Technology;

namespace ValteMex.Orion.Core.Common.DALs
{
    /// <summary>
    /// Poller assignments in the Pollers table. Poller types are matched as SQL LIKE patterns
    /// ("NetPath(%"). Group queries read the net object ID, its type and the poller type from the
    /// first three columns, then one column per group-by option.
    /// </summary>
    public class PollersDAL : IPollersDAL
    {
        private const string SelectPollers = "SELECT p.PollerID, p.PollerType, p.NetObjectType, p.NetObjectID, p.Enabled FROM Pollers p WITH (NOLOCK) ";

        public IEnumerable<PollerAssignment> GetAllAssignments()
        {
            return ReadAssignments(SqlHelper.GetTextCommand(SelectPollers));
        }

        public IEnumerable<PollerAssignment> GetNetObjectPollers(string netObjectType, int netObjectID, params string[] pollerTypes)
        {
            return GetNetObjectPollers(netObjectType, netObjectID, false, pollerTypes);
        }

        public IEnumerable<PollerAssignment> GetNetObjectPollers(string netObjectType, int netObjectID, bool enabledOnly, params string[] pollerTypes)
        {
            SqlParameter[] parameters;
            var command = SqlHelper.GetTextCommand(SelectPollers + "WHERE p.NetObjectType = @netObjectType AND p.NetObjectID = @netObjectID" +
                CreatePollersFilter(pollerTypes, out parameters) + (enabledOnly ? " AND p.Enabled = 1" : string.Empty));
            command.Parameters.AddWithValue("netObjectType", netObjectType);
            command.Parameters.AddWithValue("netObjectID", netObjectID);
            if (parameters != null)
                command.Parameters.AddRange(parameters);
            return ReadAssignments(command);
        }

        public IEnumerable<PollerAssignment> GetNodePollers(int engineID, params string[] pollerTypes)
        {
            return GetNodePollers(engineID, false, pollerTypes);
        }

        public IEnumerable<PollerAssignment> GetEnabledNodePollers(int engineID, params string[] pollerTypes)
        {
            return GetNodePollers(engineID, true, pollerTypes);
        }

        private IEnumerable<PollerAssignment> GetNodePollers(int engineID, bool enabledOnly, string[] pollerTypes)
        {
            SqlParameter[] parameters;
            var command = SqlHelper.GetTextCommand(SelectPollers +
                "JOIN Nodes n WITH (NOLOCK) ON p.NetObjectType = 'N' AND p.NetObjectID = n.NodeID WHERE n.EngineID = @engineid" +
                CreatePollersFilter(pollerTypes, out parameters) + (enabledOnly ? " AND p.Enabled = 1" : string.Empty));
            command.Parameters.AddWithValue("engineid", engineID);
            if (parameters != null)
                command.Parameters.AddRange(parameters);
            return ReadAssignments(command);
        }

        public string[] NodePollingDescriptionsSources()
        {
            return new[] { "NodesData", "Pollers" };
        }

        public IEnumerable<GroupPollerAssignment> GetVolumePollers(int engineID, IEnumerable<GroupByOptions> groupBy, params string[] pollerTypes)
        {
            return GetVolumePollers(engineID, false, groupBy, pollerTypes);
        }

        public IEnumerable<GroupPollerAssignment> GetEnabledVolumePollers(int engineID, IEnumerable<GroupByOptions> groupBy, params string[] pollerTypes)
        {
            return GetVolumePollers(engineID, true, groupBy, pollerTypes);
        }

        public string[] VolumePollingDescriptionsSources()
        {
            return new[] { "NodesData", "Volumes", "Pollers" };
        }

        private IEnumerable<GroupPollerAssignment> GetVolumePollers(int engineID, bool enabledOnly, IEnumerable<GroupByOptions> groupBy, string[] pollerTypes)
        {
            SqlParameter[] parameters;
            string pollersFilter = CreatePollersFilter(pollerTypes, out parameters);
            if (enabledOnly)
                pollersFilter += " AND p.Enabled=1 ";

            string queryColumns = ComposeColumnNamesList(groupBy, "v.NodeID", "v.PollInterval", "v.StatCollection", "v.RediscoveryInterval");
            string sql = string.Format(@"
SELECT v.VolumeID, 'V' as NetObjectType, p.PollerType {0}{1}
FROM Nodes n WITH (NOLOCK)
JOIN Volumes v WITH (NOLOCK) ON n.NodeID = v.NodeID
JOIN Pollers p WITH (NOLOCK) ON p.NetObjectType = 'V' AND p.NetObjectID = v.VolumeID {2}
WHERE n.EngineID = @engineid
{3}{1}{4}",
                string.IsNullOrEmpty(queryColumns) ? "" : ", ", queryColumns, pollersFilter,
                string.IsNullOrEmpty(queryColumns) ? "" : "ORDER BY ", string.IsNullOrEmpty(queryColumns) ? "" : ", v.VolumeID");

            using (var command = SqlHelper.GetTextCommand(sql))
            {
                command.Parameters.AddWithValue("engineid", engineID);
                if (parameters != null)
                    command.Parameters.AddRange(parameters);

                using (var reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                        yield return GetGroupPollerAssignment(reader);
                }
            }
        }

        public void Insert(PollerAssignment assignment)
        {
            if (assignment == null) throw new ArgumentNullException(nameof(assignment));

            using (var command = SqlHelper.GetTextCommand(@"INSERT INTO Pollers (PollerType, NetObject, NetObjectType, NetObjectID, Enabled)
VALUES (@pollerType, @netObject, @netObjectType, @netObjectID, @enabled); SELECT CAST(SCOPE_IDENTITY() AS int)"))
            {
                AddAssignmentParameters(command, assignment);
                assignment.PollerID = Convert.ToInt32(SqlHelper.ExecuteScalar(command));
            }
        }

        public void InsertUpdate(PollerAssignment assignment)
        {
            if (assignment == null) throw new ArgumentNullException(nameof(assignment));

            using (var command = SqlHelper.GetTextCommand(@"
DECLARE @id int = (SELECT TOP 1 PollerID FROM Pollers WHERE NetObjectType = @netObjectType AND NetObjectID = @netObjectID AND PollerType = @pollerType)
IF @id IS NULL
BEGIN
    INSERT INTO Pollers (PollerType, NetObject, NetObjectType, NetObjectID, Enabled) VALUES (@pollerType, @netObject, @netObjectType, @netObjectID, @enabled)
    SET @id = CAST(SCOPE_IDENTITY() AS int)
END
ELSE
    UPDATE Pollers SET Enabled = @enabled WHERE PollerID = @id
SELECT @id"))
            {
                AddAssignmentParameters(command, assignment);
                assignment.PollerID = Convert.ToInt32(SqlHelper.ExecuteScalar(command));
            }
        }

        public List<PollerAssignment> UpdatePollersStatus(string[] pollerTypePatterns, bool enable, int[] netObjectIDs = null)
        {
            SqlParameter[] parameters;
            var command = SqlHelper.GetTextCommand("UPDATE p SET p.Enabled = @enable OUTPUT inserted.PollerID, inserted.PollerType, inserted.NetObjectType, inserted.NetObjectID, inserted.Enabled FROM Pollers p WHERE 1 = 1" +
                CreatePollersFilter(pollerTypePatterns, out parameters) + CreateNetObjectFilter(command: null, netObjectIDs: netObjectIDs));
            command.Parameters.AddWithValue("enable", enable);
            if (parameters != null)
                command.Parameters.AddRange(parameters);
            CreateNetObjectFilter(command, netObjectIDs);
            return ReadAssignments(command).ToList();
        }

        public IEnumerable<PollerAssignment> GetPollersAssignments(string[] pollerTypePatterns, int[] netObjectIDs = null)
        {
            SqlParameter[] parameters;
            var command = SqlHelper.GetTextCommand(SelectPollers + "WHERE 1 = 1" +
                CreatePollersFilter(pollerTypePatterns, out parameters) + CreateNetObjectFilter(null, netObjectIDs));
            if (parameters != null)
                command.Parameters.AddRange(parameters);
            CreateNetObjectFilter(command, netObjectIDs);
            return ReadAssignments(command);
        }

        /// <summary>
        /// One entry per net object with a poller of any of the patterns; enabled when one of them is.
        /// </summary>
        public IEnumerable<TechnologyPollingAssignment> GetPollersAssignmentsGroupedByNetObjectId(string technologyPollingID, string[] pollerTypePatterns, int[] netObjectIDs = null)
        {
            return GetPollersAssignments(pollerTypePatterns, netObjectIDs)
                .GroupBy(a => a.NetObjectID)
                .Select(g => new TechnologyPollingAssignment
                {
                    TechnologyPollingID = technologyPollingID,
                    NetObjectID = g.Key,
                    Enabled = g.Any(a => a.Enabled)
                })
                .ToList();
        }

        /// <summary>
        /// One entry per net object with a poller of every pattern; enabled when, for every pattern,
        /// one of its pollers is.
        /// </summary>
        public IEnumerable<TechnologyPollingAssignment> GetPollersAssignmentsGroupedByNetObjectIdMatchingAllPollerTypes(string technologyPollingID, string[] pollerTypePatterns, int[] netObjectIDs = null)
        {
            var patterns = pollerTypePatterns ?? new string[0];
            return GetPollersAssignments(pollerTypePatterns, netObjectIDs)
                .GroupBy(a => a.NetObjectID)
                .Where(g => patterns.All(pattern => g.Any(a => MatchesPattern(a.PollerType, pattern))))
                .Select(g => new TechnologyPollingAssignment
                {
                    TechnologyPollingID = technologyPollingID,
                    NetObjectID = g.Key,
                    Enabled = patterns.All(pattern => g.Any(a => a.Enabled && MatchesPattern(a.PollerType, pattern)))
                })
                .ToList();
        }

        public void Delete(PollerAssignment assignment)
        {
            if (assignment == null) throw new ArgumentNullException(nameof(assignment));

            using (var command = SqlHelper.GetTextCommand("DELETE FROM Pollers WHERE PollerID = @pollerID"))
            {
                command.Parameters.AddWithValue("pollerID", assignment.PollerID);
                SqlHelper.ExecuteNonQuery(command);
            }
        }

        public void Delete(string netObjectType, int netObjectID)
        {
            Delete(netObjectType, netObjectID, new string[0]);
        }

        public void Insert(string netObjectType, int netObjectID, params string[] pollerTypes)
        {
            foreach (var pollerType in pollerTypes)
                Insert(new PollerAssignment(netObjectType, netObjectID, pollerType));
        }

        public void Delete(string netObjectType, int netObjectID, params string[] pollerTypes)
        {
            SqlParameter[] parameters;
            using (var command = SqlHelper.GetTextCommand("DELETE p FROM Pollers p WHERE p.NetObjectType = @netObjectType AND p.NetObjectID = @netObjectID" +
                CreatePollersFilter(pollerTypes, out parameters)))
            {
                command.Parameters.AddWithValue("netObjectType", netObjectType);
                command.Parameters.AddWithValue("netObjectID", netObjectID);
                if (parameters != null)
                    command.Parameters.AddRange(parameters);
                SqlHelper.ExecuteNonQuery(command);
            }
        }

        /// <summary>
        /// Leaves the net object with exactly the given poller types: others are deleted, missing ones added.
        /// </summary>
        public void UpdateNetObjectPollers(string netObjectType, int netObjectID, params string[] pollerTypes)
        {
            var existing = GetNetObjectPollers(netObjectType, netObjectID).ToList();
            foreach (var assignment in existing.Where(a => !pollerTypes.Contains(a.PollerType, StringComparer.OrdinalIgnoreCase)))
                Delete(assignment);
            Insert(netObjectType, netObjectID, pollerTypes
                .Where(t => !existing.Any(a => string.Equals(a.PollerType, t, StringComparison.OrdinalIgnoreCase)))
                .ToArray());
        }

        /// <summary>
        /// " AND (p.PollerType LIKE @pollerType0 OR ...)" for the given patterns; empty, with no
        /// parameters, when there are none.
        /// </summary>
        protected string CreatePollersFilter(string[] pollerTypes, out SqlParameter[] parameters)
        {
            parameters = null;
            if (pollerTypes == null || pollerTypes.Length == 0)
                return string.Empty;

            parameters = pollerTypes.Select((t, i) => new SqlParameter("pollerType" + i, t)).ToArray();
            return " AND (" + string.Join(" OR ", parameters.Select(p => "p.PollerType LIKE @" + p.ParameterName)) + ") ";
        }

        /// <summary>
        /// The given columns (one per option, in GroupByOptions order) of the requested options,
        /// comma separated, in the order they are requested.
        /// </summary>
        protected string ComposeColumnNamesList(IEnumerable<GroupByOptions> groupBy, params string[] columns)
        {
            if (groupBy == null)
                return string.Empty;
            return string.Join(", ", groupBy.Select(option => columns[(int)option - 1]));
        }

        protected GroupPollerAssignment GetGroupPollerAssignment(IDataReader reader)
        {
            var assignment = new GroupPollerAssignment
            {
                NetObjectID = Convert.ToInt32(reader[0]),
                NetObjectType = reader.GetString(1),
                PollerType = reader.GetString(2)
            };
            if (reader.FieldCount > 3)
            {
                assignment.GroupKeyValues = new object[reader.FieldCount - 3];
                for (int i = 3; i < reader.FieldCount; i++)
                    assignment.GroupKeyValues[i - 3] = reader[i];
            }
            return assignment;
        }

        private static string CreateNetObjectFilter(SqlCommand command, int[] netObjectIDs)
        {
            if (netObjectIDs == null || netObjectIDs.Length == 0)
                return string.Empty;
            if (command != null)
            {
                for (int i = 0; i < netObjectIDs.Length; i++)
                    command.Parameters.AddWithValue("netObjectID" + i, netObjectIDs[i]);
            }
            return " AND p.NetObjectID IN (" + string.Join(", ", netObjectIDs.Select((id, i) => "@netObjectID" + i)) + ")";
        }

        private static bool MatchesPattern(string pollerType, string pattern)
        {
            var regex = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
            return System.Text.RegularExpressions.Regex.IsMatch(pollerType ?? string.Empty, regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        private static void AddAssignmentParameters(SqlCommand command, PollerAssignment assignment)
        {
            command.Parameters.AddWithValue("pollerType", assignment.PollerType);
            command.Parameters.AddWithValue("netObject", assignment.ComposeNetObjectIdentifier());
            command.Parameters.AddWithValue("netObjectType", assignment.NetObjectType);
            command.Parameters.AddWithValue("netObjectID", assignment.NetObjectID);
            command.Parameters.AddWithValue("enabled", assignment.Enabled);
        }

        private static IEnumerable<PollerAssignment> ReadAssignments(SqlCommand command)
        {
            using (command)
            using (var reader = SqlHelper.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    yield return new PollerAssignment
                    {
                        PollerID = DatabaseFunctions.GetInt32(reader, "PollerID"),
                        PollerType = DatabaseFunctions.GetString(reader, "PollerType"),
                        NetObjectType = DatabaseFunctions.GetString(reader, "NetObjectType"),
                        NetObjectID = DatabaseFunctions.GetInt32(reader, "NetObjectID"),
                        Enabled = DatabaseFunctions.GetBoolean(reader, "Enabled")
                    };
                }
            }
        }
    }
}
