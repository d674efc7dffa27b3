/*
 * Flags groups that, through nested group membership, end up containing themselves. One SWIS query
 * loads group ids and names, and a second loads which groups are members of which.
 * VerifyContainerMembers then walks each group's subgroup tree with the recursive
 * GetNestedLevelDown. All calls in one walk share a path dictionary and a ref result. A walk that
 * meets its starting group again sets that result to -1, and every group so marked is listed with
 * its name in the failure message; if none are marked, the suite reports success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    using Strings = ValteMex.Orion.ActiveDiagnostics.Strings.Resources;

    [DiagnosticSuite(typeof(Strings), "GroupsSuiteName")]
    public class ContainersDiagnosticSuite : DiagnosticSuite
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// The test declares a dependency on the SWIS v3 connection check, and both loaders below
        /// query through a SWIS v3 system connection.
        /// </summary>
        [Diagnostic(typeof(Strings), "GroupsTestName",
            ExecutionOptions = SuiteExecutionScenarioOptions.Prime | SuiteExecutionScenarioOptions.EnableAutomaticTrigger | SuiteExecutionScenarioOptions.Secondary,
            EstimatedDuration = 120000, Timeout = 200000,
            KnowledgeBaseId = "MT2582",
            DependsOn = "SWISDiagnosticSuite.VerifySwisV3Connections")]
        public IDiagnosticResult VerifyContainerMembers()
        {
            var containerNodes = GetContainers();
            var membersIds = GetMemberIds();
            var flaggedContainers = new List<int>();

            foreach (var containerId in containerNodes)
            {
                // A group with no subgroup members cannot start a loop of groups, so only parents
                // found in the membership map are walked.
                if (membersIds.ContainsKey(containerId.Key))
                {
                    int nestedLeve = 0;
                    // Both group arguments start as the same id: the first is the target to look
                    // for and stays fixed, while the second moves down the tree. Each walk gets a
                    // fresh path dictionary. The walk leaves -1 in nestedLeve when a loop returns
                    // to the start; otherwise it leaves the deepest level reached.
                    GetNestedLevelDown(containerId.Key, containerId.Key, membersIds, new Dictionary<int, int>(), ref nestedLeve);
                    if (nestedLeve == -1)
                    {
                        flaggedContainers.Add(containerId.Key);
                    }
                }
            }

            if (flaggedContainers.Count == 0)
            {
                return Success(Strings.ContainerResults2);
            }

            var failedMessage = new StringBuilder(Strings.ContainerResults1 + Environment.NewLine);
            foreach (var containerId in flaggedContainers)
            {
                // Flagged ids come from the keys of containerNodes, so each name lookup finds its
                // entry; a line reads like "[12] Core Routers".
                failedMessage.AppendLine($"[{containerId}] {containerNodes[containerId]}");
            }

            // Resolution text and the knowledge base id are attached only to the failure result.
            DiagnosticResult diagnostic = Failure(failedMessage.ToString());
            diagnostic.Resolution = Strings.LibCode_SO0_30;
            diagnostic.KnowledgeBaseId = "MT2582";
            return diagnostic;
        }

        /// <summary>
        /// Depth-first walk from grouId downward. nestedParentLevels holds the groups on the
        /// current path with their depths, and entries at this depth or deeper belong to a finished
        /// branch, so they are dropped first. Example with 1→2, 2→3 and 3→1, started at 1: level 0
        /// checks 1's members [2], level 1 checks 2's members [3], and level 2 finds 1 among 3's
        /// members and sets nestedLevel to -1.
        /// </summary>
        private static void GetNestedLevelDown(int parentGroupId, int grouId, Dictionary<int, IList<int>> membersIds, Dictionary<int, int> nestedParentLevels, ref int nestedLevel, int level = 0)
        {
            foreach (var nestedParentLevel in nestedParentLevels.Where(kvp => kvp.Value >= level).ToList())
            {
                nestedParentLevels.Remove(nestedParentLevel.Key);
            }

            // we already know some theoretically, better level for this group
            if ((nestedParentLevels.ContainsKey(grouId) && nestedParentLevels[grouId] < level) || nestedLevel == -1)
            {
                // After pruning, every remaining entry has a lower level, so this exit is taken
                // when grouId already sits on the current path. Such a loop avoids parentGroupId
                // and would otherwise recurse without end, and it is not flagged here. The exit
                // also ends all remaining calls once -1 is set.
                return;
            }

            nestedParentLevels[grouId] = level;

            // At level 0 grouId equals parentGroupId, so a group that lists itself as a member is
            // flagged at once.
            if (membersIds.ContainsKey(grouId) && membersIds[grouId].Contains(parentGroupId))
            {
                nestedLevel = -1;
                return;
            }

            // Keeps the deepest level seen; the caller only compares the final value with -1.
            if (level > nestedLevel)
            {
                nestedLevel = level;
            }

            // The scan over all entries yields the member list of grouId, or nothing when it has
            // no subgroups, which ends that branch.
            foreach (var memberId in membersIds.Where(membersId => membersId.Key == grouId).SelectMany(membersId => membersId.Value))
            {
                GetNestedLevelDown(parentGroupId, memberId, membersIds, nestedParentLevels, ref nestedLevel, level + 1);
            }
        }

        /// <summary>
        /// Maps each group's ContainerID to its Name, and a repeated id keeps the last name read.
        /// Query or parse errors are logged and rethrown to the caller.
        /// </summary>
        public Dictionary<int, string> GetContainers()
        {
            var containers = new Dictionary<int, string>();
            DataTable dt = new DataTable();
            using (InformationServiceConnection conn = InformationServiceConnectionProvider.CreateSystemConnectionV3())
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "Select g.ContainerID, g.Name From Orion.Groups g";
                try
                {
                    using (var adapter = new InformationServiceDataAdapter(cmd))
                    {
                        adapter.Fill(dt);
                    }

                    if (dt == null || dt.Rows.Count == 0)
                    {
                        return containers;
                    }

                    foreach (DataRow dr in dt.Rows)
                    {
                        // Values are parsed through their string form, so a non-numeric or empty
                        // id throws FormatException, which the catch below logs and rethrows.
                        int containerId = int.Parse(dr["ContainerID"].ToString());
                        string name = dr["Name"].ToString();
                        containers[containerId] = name;
                    }

                    return containers;
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds parent-to-member lists that hold only members which are themselves groups. A
        /// member listed twice under one parent appears twice in that parent's list.
        /// </summary>
        public Dictionary<int, IList<int>> GetMemberIds()
        {
            var membersIds = new Dictionary<int, IList<int>>();
            DataTable dt = new DataTable();
            using (InformationServiceConnection conn = InformationServiceConnectionProvider.CreateSystemConnectionV3())
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = @"SELECT ContainerID as ParentID, EntityID as MemberID FROM Orion.ContainerMemberSnapshots 
Where EntityType = 'Orion.Groups'";
                try
                {
                    using (var adapter = new InformationServiceDataAdapter(cmd))
                    {
                        adapter.Fill(dt);
                    }

                    if (dt == null || dt.Rows.Count == 0)
                    {
                        return membersIds;
                    }

                    foreach (DataRow dr in dt.Rows)
                    {
                        int parentId = int.Parse(dr["ParentID"].ToString());
                        int memberId = int.Parse(dr["MemberID"].ToString());
                        // The list for a parent is created the first time that parent is seen.
                        if (!membersIds.ContainsKey(parentId))
                        {
                            membersIds[parentId] = new List<int>();
                        }
                        membersIds[parentId].Add(memberId);
                    }

                    return membersIds;
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    throw;
                }
            }
        }
    }
}
