/*
 * Flags groups that contain themselves through nested group membership. VerifyContainerMembers
 * loads group names and a map from each parent to its member groups, then runs a depth-first walk
 * from each group that has member groups. The walk sets a shared ref counter to -1 when some group
 * reachable from the start lists the start as a member. Flagged groups are listed by id and name
 * in one failure result. Both loaders query the information service over a new connection, log any
 * error and rethrow it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ValteMex.InformationService;
using InformationServiceClient = ValteMex.InformationService.InformationServiceClient;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    /// <summary>
    /// The Containers diagnostic suite
    /// </summary>
    [DiagnosticSuite(typeof(Strings.Resources), "GroupsSuiteName")]
    public class ContainersDiagnosticSuite : DiagnosticSuite
    {
        private static readonly Log Log = new Log();

        [Diagnostic(typeof(Strings.Resources), "GroupsTestName",
            ExecutionOptions = SuiteExecutionScenarioOptions.Client | SuiteExecutionScenarioOptions.Remote,
            EstimatedDuration = 120000, Timeout = 200000,
            KnowledgeBaseId = "MT2582",
            DependsOn = "SWISDiagnosticSuite.VerifySwisV3Connections")]
        public IDiagnosticResult VerifyContainerMembers()
        {
            var containers = GetContainers();
            var membersIds = GetMemberIds();
            var wrongParentsIds = new List<int>();

            foreach (var kvp in containers)
            {
                // A group with no member groups cannot lead back to itself, so it is skipped.
                if (!membersIds.ContainsKey(kvp.Key))
                {
                    continue;
                }


                // Each start gets a fresh level and an empty path dictionary. The walk raises
                // level to the deepest nesting it reaches, but only the -1 cycle marker is checked
                // here.
                var level = 0;
                GetNestedLevelDown(kvp.Key, kvp.Key, membersIds, new Dictionary<int, int>(), ref level);
                if (level == -1)
                {
                    wrongParentsIds.Add(kvp.Key);
                }
            }

            if (wrongParentsIds.Count == 0)
            {
                return Success(Strings.Resources.ContainerResults2);
            }

            var sb = new StringBuilder(Strings.Resources.ContainerResults1 + Environment.NewLine);
            foreach (var id in wrongParentsIds)
            {
                sb.AppendLine(string.Format("[{0}] {1}", id, containers[id]));
            }
            var failure = Failure(sb.ToString());
            failure.Resolution = Strings.Resources.LibCode_SO0_30;
            failure.KnowledgeBaseId = "MT2582";
            return failure;
        }

        /// <summary>
        /// Walks depth-first from grouId at depth level, looking for parentGroupId among the
        /// members. nestedParentLevels maps each group on the current path to its depth. Example:
        /// with 1 containing 2 and 2 containing 1, starting at 1 records {1:0}, then moves to 2 at
        /// depth 1, finds 1 among 2's members and sets nestedLevel to -1.
        /// </summary>
        private static void GetNestedLevelDown(int parentGroupId, int grouId, Dictionary<int, IList<int>> membersIds,
            Dictionary<int, int> nestedParentLevels, ref int nestedLevel, int level = 0)
        {
            // Entries at this depth or deeper belong to branches that are already finished, so
            // removing them leaves only the ancestors of grouId. Without this, a group reached
            // earlier through another branch would end the walk early and could hide a cycle.
            foreach (var kvp in nestedParentLevels.Where(kvp => kvp.Value >= level).ToList())
            {
                nestedParentLevels.Remove(kvp.Key);
            }

            // Stops on a loop that does not pass through the start, or once a cycle has been
            // found. Example: with 1 containing 2, 2 containing 3 and 3 containing 2, starting at
            // 1 reaches 2 again at depth 3 while 2 is recorded at depth 1, so this branch ends and
            // 1 is not flagged; 2 and 3 are flagged on their own walks.
            if ((nestedParentLevels.ContainsKey(grouId) && nestedParentLevels[grouId] < level) || nestedLevel == -1)
            {
                return;
            }

            nestedParentLevels[grouId] = level;

            // This also catches a group that lists itself, because the first call passes the start
            // group as both arguments.
            if (membersIds.ContainsKey(grouId) && membersIds[grouId].Contains(parentGroupId))
            {
                nestedLevel = -1;
                return;
            }

            if (level > nestedLevel)
            {
                nestedLevel = level;
            }

            // Yields grouId's member groups, or nothing when it has none.
            foreach (var childGroupId in membersIds.Where(membersId => membersId.Key == grouId).SelectMany(membersId => membersId.Value))
            {
                GetNestedLevelDown(parentGroupId, childGroupId, membersIds, nestedParentLevels, ref nestedLevel, level + 1);
            }
        }

        public Dictionary<int, string> GetContainers()
        {
            var containers = new Dictionary<int, string>();
            var groupsTable = new DataTable();

            using (var swis = InformationServiceConnectionProvider.CreateSystemConnectionV3())
            using (var cmd = swis.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "Select g.ContainerID, g.Name From Orion.Groups g";
                try
                {
                    using (var adapter = new InformationServiceClient.InformationServiceDataAdapter(cmd))
                    {
                        adapter.Fill(groupsTable);
                    }

                    if (groupsTable == null || groupsTable.Rows.Count == 0)
                    {
                        return containers;
                    }

                    foreach (DataRow row in groupsTable.Rows)
                    {
                        // IDs are parsed from their string form; when a ContainerID repeats, the
                        // last name read is kept.
                        var containerId = int.Parse(row["ContainerID"].ToString());
                        var containerName = row["Name"].ToString();

                        containers[containerId] = containerName;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    throw;
                }
            }

            return containers;
        }

        public Dictionary<int, IList<int>> GetMemberIds()
        {
            var membersIds = new Dictionary<int, IList<int>>();
            var groupsTable = new DataTable();

            using (var swis = InformationServiceConnectionProvider.CreateSystemConnectionV3())
            using (var cmd = swis.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // Only memberships whose member is itself a group are loaded, which gives a map
                // from each parent group to the groups it directly contains.
                cmd.CommandText = "SELECT ContainerID as ParentID, EntityID as MemberID FROM Orion.ContainerMemberSnapshots \r\nWhere EntityType = 'Orion.Groups'";
                try
                {
                    using (var adapter = new InformationServiceClient.InformationServiceDataAdapter(cmd))
                    {
                        adapter.Fill(groupsTable);
                    }

                    if (groupsTable == null || groupsTable.Rows.Count == 0)
                    {
                        return membersIds;
                    }

                    foreach (DataRow row in groupsTable.Rows)
                    {
                        var parentId = int.Parse(row["ParentID"].ToString());
                        var memberId = int.Parse(row["MemberID"].ToString());
                        if (!membersIds.ContainsKey(parentId))
                        {
                            membersIds[parentId] = new List<int>();
                        }
                        membersIds[parentId].Add(memberId);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    throw;
                }
            }

            return membersIds;
        }
    }
}
