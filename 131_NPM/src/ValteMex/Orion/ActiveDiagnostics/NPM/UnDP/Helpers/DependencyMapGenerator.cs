/*
 * Builds a list of the pollers whose PollerType is 'F', marked as transformers, each holding the
 * pollers its formula references and the node or interface assignments of both. It reads the
 * database over one connection. A settings query runs first and fills the node and interface
 * default intervals, which every poller created afterwards copies into DefaultPollInterval, so it
 * must finish before the main query starts. The main query returns one flat row per combination of
 * transformer assignment, referenced poller and that poller's assignment. Each row is merged into
 * the result by looking up existing objects by ID or by node and interface key, so parts of a row
 * already seen add nothing new.
 */
using ValteMex.Data.SQL;
using ValteMex.Orion.ActiveDiagnostics.NPM.UnDP.Entities;
using ValteMex.Orion.Common;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace ValteMex.Orion.ActiveDiagnostics.NPM.UnDP.Helpers
{
    public class DependencyMapGenerator
    {
        /// <summary>
        /// Setting IDs are compared after trimming, using exact case-sensitive equality, so a
        /// stored ID that differs in case is ignored and its default stays at 10.
        /// </summary>
        private const string DefaultNodeIntervalSetting = "SWNetPerfMon-Settings-Default Node Stat Poll Interval";
        private const string DefaultInterfaceIntervalSetting = "SWNetPerfMon-Settings-Default Interface Stat Poll Interval";
        /// <summary>
        /// A NetObjectPrefix equal to this picks the interface default interval; any other prefix,
        /// including null, picks the node default.
        /// </summary>
        private const string InterfaceNetObjectPrefix = "I";

        /// <summary>
        /// Each call builds a new list. A database with no type 'F' pollers yields an empty list,
        /// and any query or conversion failure throws out of the method with no partial result.
        /// </summary>
        public virtual List<CustomPoller> BuildCustomPollerDependencyMap()
        {
            // Both setting IDs come from constants, so the interpolated text is fixed.
            var sqlDefaultIntervals = $@"
select s.SettingID, s.CurrentValue
from Settings s
where s.SettingID in ('{DefaultNodeIntervalSetting}', '{DefaultInterfaceIntervalSetting}')
";
            // Select ALL transformer custom poller assignments (including ones assigned to specific interfces/nodes)
            // also ALL custom pollers and their assignments that are dependencies of these transformers
            // So we can conclude what pollers dependencies has from custom poller id
            string sql = @"select
  pTrasformers.Formula as Formula,
  pTrasformers.CustomPollerID as TransfomedPollerId,
  pAll.CustomPollerID as DependsOnPollerId,
  pTrasformers.UniqueName as TransfomedName,
  pAll.UniqueName as DependsOnName,
  aTrasformers.Status as TransformerStatus,
  aAll.Status as DependsOnStatus,
  pTrasformers.PollInterval as TransformerPollerInterval,
  pAll.PollInterval as DependsOnPollerInterval,
  aTrasformers.AssignmentName as TransfomerAssignmentName,
  aAll.AssignmentName as DependsOnAssignmentName,
  aTrasformers.InterfaceID as TransformerAssignmentInterfaceID,
  aTrasformers.NodeID as TransformerAssignmentNodeID,
  aAll.InterfaceID as DependsOnInterfaceID,
  aAll.NodeID as DependsOnAssignmentNodeID,

  n.StatCollection as TransformerAssignmentNodeStatCollection,
  n2.StatCollection as DependsOnAssignmentNodeStatCollection,
  i.StatCollection as TransformerAssignmentInterfaceStatCollection,
  i2.StatCollection as DependsOnAssignmentInterfaceStatCollection,
  pTrasformers.NetObjectPrefix as TransfomedPollerNetObjectPrefix,
  pAll.NetObjectPrefix as DependsOnNetObjectPrefix

from CustomPollers pTrasformers
left join CustomPollerAssignment aTrasformers on pTrasformers.CustomPollerID = aTrasformers.CustomPollerID
left join CustomPollers pAll on pTrasformers.Formula like '%{'+pAll.UniqueName+'}%'
left join CustomPollerAssignment aAll on pAll.CustomPollerID = aAll.CustomPollerID

left join Nodes n on aTrasformers.NodeID = n.NodeID
left join Interfaces i on aTrasformers.InterfaceID = i.InterfaceID
left join Nodes n2 on aAll.NodeID = n2.NodeID
left join Interfaces i2 on aAll.InterfaceID = i2.InterfaceID

where pTrasformers.PollerType = 'F'";
            using (SqlConnection conn = DatabaseFunctions.CreateConnection())
            {
                var response = new List<CustomPoller>();
                // These fallbacks stay in place when the settings query returns no row for a
                // setting.
                int nodeDefaultInterval = 10;
                int defaultInterfaceInterval = 10;

                using (var command = new SqlCommand(sqlDefaultIntervals, conn))
                {
                    // Each reader is disposed before the next command runs on the same connection,
                    // since a SqlConnection allows only one open reader unless multiple active
                    // result sets are enabled.
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var key = Convert.ToString(reader["SettingID"]).Trim();
                            // Convert.ToInt32 throws on a null or non-numeric CurrentValue, which
                            // aborts the whole build.
                            var value = Convert.ToInt32(reader["CurrentValue"]);
                            if (string.Equals(key, DefaultNodeIntervalSetting))
                            {
                                nodeDefaultInterval = value;
                            }
                            else if(string.Equals(key, DefaultInterfaceIntervalSetting))
                            {
                                defaultInterfaceInterval = value;
                            }
                        }
                    }
                }

                // The left joins multiply rows. A transformer with 2 assignments whose formula
                // names 3 pollers with 2 assignments each yields 2 × 3 × 2 = 12 rows. A
                // transformer with no assignment and no matching poller still yields one row, with
                // null dependency and assignment columns.
                using (var command = new SqlCommand(sql, conn))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // The query has no ORDER BY, so rows arrive in no set order; the merge
                        // below relies only on lookups, not on rows for one transformer arriving
                        // together.
                        while (reader.Read())
                        {
                            Guid tranformerId = Guid.Parse(Convert.ToString(reader["TransfomedPollerId"]));
                            Guid? dependencyPollerId = null;

                            // If no dependency found - leave it null
                            if(reader["DependsOnPollerId"] != DBNull.Value)
                                dependencyPollerId = Guid.Parse(Convert.ToString(reader["DependsOnPollerId"]));

                            // Every nullable column is read the same way: DBNull becomes null and
                            // anything else is converted, so later code tests for null or HasValue
                            // instead of DBNull.
                            string formula = reader["Formula"] == DBNull.Value ? null : Convert.ToString(reader["Formula"]);
                            string transformerName = reader["TransfomedName"] == DBNull.Value ? null : Convert.ToString(reader["TransfomedName"]);
                            string dependencyName = reader["DependsOnName"] == DBNull.Value ? null : Convert.ToString(reader["DependsOnName"]);
                            int? transformerStatus = null;
                            if(reader["TransformerStatus"] != DBNull.Value) transformerStatus = Convert.ToInt32(reader["TransformerStatus"]);

                            int? dependencyStatus = null;
                            if (reader["DependsOnStatus"] != DBNull.Value)
                                dependencyStatus = Convert.ToInt32(reader["DependsOnStatus"]);

                            string transformerAssignmentName = reader["TransfomerAssignmentName"] == DBNull.Value ? null : Convert.ToString(reader["TransfomerAssignmentName"]);
                            string dependencyAssignmentName = reader["DependsOnAssignmentName"] == DBNull.Value ? null : Convert.ToString(reader["DependsOnAssignmentName"]);

                            int? transformerAssignmentInterfaceID = null;
                            if(reader["TransformerAssignmentInterfaceID"] != DBNull.Value) transformerAssignmentInterfaceID = Convert.ToInt32(reader["TransformerAssignmentInterfaceID"]);

                            int? transformerAssignmentNodeID = null;
                            if (reader["TransformerAssignmentNodeID"] != DBNull.Value) transformerAssignmentNodeID = Convert.ToInt32(reader["TransformerAssignmentNodeID"]);

                            int? dependencyAssignmentInterfaceID = null;
                            if(reader["DependsOnInterfaceID"] != DBNull.Value) dependencyAssignmentInterfaceID = Convert.ToInt32(reader["DependsOnInterfaceID"]);

                            int? dependencyAssignmentNodeID = null;
                            if (reader["DependsOnAssignmentNodeID"] != DBNull.Value) dependencyAssignmentNodeID = Convert.ToInt32(reader["DependsOnAssignmentNodeID"]);

                            int? transformerNodeStatCollection = null;
                            if (reader["TransformerAssignmentNodeStatCollection"] != DBNull.Value) transformerNodeStatCollection = Convert.ToInt32(reader["TransformerAssignmentNodeStatCollection"]);

                            int? dependencyNodeStatCollection = null;
                            if (reader["DependsOnAssignmentNodeStatCollection"] != DBNull.Value) dependencyNodeStatCollection = Convert.ToInt32(reader["DependsOnAssignmentNodeStatCollection"]);

                            int? transformerInterfaceStatCollection = null;
                            if (reader["TransformerAssignmentInterfaceStatCollection"] != DBNull.Value) transformerInterfaceStatCollection = Convert.ToInt32(reader["TransformerAssignmentInterfaceStatCollection"]);

                            int? dependencyInterfaceStatCollection = null;
                            if (reader["DependsOnAssignmentInterfaceStatCollection"] != DBNull.Value) dependencyInterfaceStatCollection = Convert.ToInt32(reader["DependsOnAssignmentInterfaceStatCollection"]);

                            // Transformers NetObjecPreffix can be null (Generic Node Poller)
                            string transformerNetObjectPrefix = null;
                            if (reader["TransfomedPollerNetObjectPrefix"] != DBNull.Value) transformerNetObjectPrefix = Convert.ToString(reader["TransfomedPollerNetObjectPrefix"]);

                            // Pollers NetObjecPreffix cannot be null (I and N)
                            string dependencyNetObjectPrefix = null;
                            if (reader["DependsOnNetObjectPrefix"] != DBNull.Value) dependencyNetObjectPrefix = Convert.ToString(reader["DependsOnNetObjectPrefix"]);


                            // Zero is turned into null below so the poller's interval reads as
                            // unset. CustomPollerAssignment.PollInterval then falls back to
                            // StatCollectionInterval, which it also does for negative values that
                            // are kept here.
                            int? transformerPollInterval = null;
                            if (reader["TransformerPollerInterval"] != DBNull.Value) transformerPollInterval = Convert.ToInt32(reader["TransformerPollerInterval"]);

                            // If poller interval is Zero - use assignment's StatCollection interval
                            if (transformerPollInterval.HasValue && transformerPollInterval.Value == 0)
                                transformerPollInterval = null;


                            int? dependencyPollInterval = null;
                            if (reader["DependsOnPollerInterval"] != DBNull.Value) dependencyPollInterval = Convert.ToInt32(reader["DependsOnPollerInterval"]);

                            // The same zero-to-null rule applies to the referenced poller's
                            // interval.
                            if (dependencyPollInterval.HasValue && dependencyPollInterval.Value == 0)
                                dependencyPollInterval = null;

                            // This is a linear search over all transformers for every row, so cost
                            // grows with rows times transformers; the first row seen for an ID
                            // creates the transformer.
                            CustomPoller transformer = response.FirstOrDefault(p => p.ID == tranformerId);

                            if (transformer == null)
                            {
                                bool isInterfaceRelated = string.Equals(transformerNetObjectPrefix, InterfaceNetObjectPrefix);

                                // Name, formula, interval and prefix come from the first row for
                                // this ID; later rows for the same transformer never overwrite
                                // them.
                                transformer = new CustomPoller
                                {
                                    ID = tranformerId,
                                    Name = transformerName,
                                    IsTransformer = true,
                                    PollInterval = transformerPollInterval,
                                    NetObjectPrefix = transformerNetObjectPrefix,
                                    DefaultPollInterval = isInterfaceRelated ? defaultInterfaceInterval : nodeDefaultInterval,
                                    Formula = formula,
                                };

                                response.Add(transformer);
                            }

                            // A null or empty assignment name, as when the transformer has no
                            // assignment, skips assignment handling, but the row still goes on to
                            // the dependency step.
                            if (!string.IsNullOrEmpty(transformerAssignmentName))
                            {
                                // Null IDs become 0, the value the lookup below treats as no
                                // interface.
                                int nodeID = transformerAssignmentNodeID ?? 0;
                                int interfaceID = transformerAssignmentInterfaceID ?? 0;

                                // In case we found Interface assignment poller - take InterfaceStatCollection
                                // If nodeStatCollection - take Node assignment stat collection
                                int statCollection = (interfaceID > 0 ? transformerInterfaceStatCollection : transformerNodeStatCollection) ?? 0;

                                // Example: interface 5 on node 12 takes the interface's
                                // StatCollection and is matched by interface ID 5 alone. Node 12
                                // with interface 0 takes the node's StatCollection and is matched
                                // by node 12 with InterfaceId 0, so a node assignment and an
                                // interface assignment on the same node stay separate. A missing
                                // StatCollection becomes 0.
                                Func<CustomPollerAssignment, bool> whereComparion = (a) => a.InterfaceId == interfaceID;

                                // Filtering by interface asssignments or node assignments
                                if (interfaceID <= 0)
                                    whereComparion = (a) => a.NodeId == nodeID && a.InterfaceId == 0;

                                // Only the first row for a key creates the assignment; its Status
                                // and Name stay even if later rows for the same key differ.
                                CustomPollerAssignment transformerAssignment = transformer.Assignments.FirstOrDefault(whereComparion);

                                if (transformerAssignment == null)
                                {
                                    // The assignment keeps a reference to its poller so its
                                    // PollInterval can read that poller's interval.
                                    transformerAssignment = new CustomPollerAssignment(transformer)
                                    {
                                        InterfaceId = interfaceID,
                                        NodeId = nodeID,
                                        Status = transformerStatus,
                                        Name = transformerAssignmentName,
                                        StatCollectionInterval = statCollection
                                    };

                                    transformer.Assignments.Add(transformerAssignment);
                                }
                            }

                            // Dependencies are looked up only within this transformer, so a poller
                            // referenced by two transformers becomes two separate objects with
                            // separate assignment lists. When dependencyPollerId is null, the
                            // comparison matches nothing and dependency stays null.
                            CustomPoller dependency = transformer.Dependencies.FirstOrDefault(p => p.ID == dependencyPollerId);

                            // Make sure we have a dependency poller
                            if (dependency == null && dependencyPollerId != null)
                            {
                                // A null prefix picks the node default here as well.
                                bool isInterfaceRelated = string.Equals(dependencyNetObjectPrefix, InterfaceNetObjectPrefix);

                                // IsTransformer and Formula are not set here, even when the
                                // referenced poller is itself a transformer; this object is
                                // separate from that transformer's entry in the result.
                                dependency = new CustomPoller
                                {
                                    ID = dependencyPollerId.Value,
                                    Name = dependencyName,
                                    PollInterval = dependencyPollInterval,
                                    NetObjectPrefix = dependencyNetObjectPrefix,
                                    DefaultPollInterval = isInterfaceRelated ? defaultInterfaceInterval : nodeDefaultInterval
                                };

                                transformer.Dependencies.Add(dependency);
                            }

                            // The referenced poller's assignment columns are used only when a
                            // dependency exists; a row with no matched poller skips this block.
                            if (!string.IsNullOrEmpty(dependencyAssignmentName) && dependency != null)
                            {
                                // The same key and StatCollection rules apply as for transformer
                                // assignments.
                                int nodeID = dependencyAssignmentNodeID ?? 0;
                                int interfaceID = dependencyAssignmentInterfaceID ?? 0;

                                int statCollection = (interfaceID > 0 ? dependencyInterfaceStatCollection : dependencyNodeStatCollection) ?? 0;

                                // In case we found Interface assignment poller - take InterfaceStatCollection
                                // If nodeStatCollection - take Node assignment stat collection
                                Func<CustomPollerAssignment, bool> whereComparion = (a) => a.InterfaceId == interfaceID;

                                // Filtering by interface asssignments or node assignments
                                if (interfaceID <= 0)
                                    whereComparion = (a) => a.NodeId == nodeID && a.InterfaceId == 0;

                                // This looks up the dependency's own assignment list, so the first
                                // row for each node or interface key wins, as above.
                                CustomPollerAssignment transformerAssignment = dependency.Assignments.FirstOrDefault(whereComparion);

                                if (transformerAssignment == null)
                                {
                                    transformerAssignment = new CustomPollerAssignment(dependency)
                                    {
                                        InterfaceId = interfaceID,
                                        NodeId = nodeID,
                                        Status = dependencyStatus,
                                        Name = dependencyAssignmentName,
                                        StatCollectionInterval = statCollection
                                    };

                                    dependency.Assignments.Add(transformerAssignment);
                                }
                            }
                        }
                    }
                }

                // Each transformer holds its merged assignments and dependencies; the connection
                // is disposed when the using block exits.
                return response;
            }
        }
    }
}
