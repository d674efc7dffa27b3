/*
 * Reads polling-engine records from the Engines table and reassigns nodes to a different engine.
 * The lookup methods each run one parameterised or fixed query through SqlHelper and map the rows
 * into JobEngineInfo objects, throwing ArgumentOutOfRangeException when nothing matches.
 * UpdateNodesPollingEngine changes Nodes.EngineID in one SQL batch, then walks the returned rows
 * and publishes a per-node modification notification through the shared publisher client. The only
 * shared state is the static logger that records notification failures.
 */
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Indications;
using ValteMex.Orion.Core.Common.Notification;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.PubSub;
using ValteMex.Orion.Swis.PubSub;
using ValteMex.Orion.Swis.PubSub.Publisher;
using ValteMex.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.Common
{
    public class JobEngineDAL
    {
        /// <summary>
        /// Shared by every call; only UpdateNodesPollingEngine writes to it, once per node whose
        /// notification could not be built or published.
        /// </summary>
        private static readonly Log log = new Log();

        public static List<JobEngineInfo> EnumerateJobEngine()
        {
            // The LIKE pattern drops any engine whose ServerType contains "Hot-Standby" anywhere
            // in the text; NOLOCK reads the table without taking shared locks, so rows from
            // uncommitted changes can appear.
            string query = "SELECT EngineID, ServerName, IP FROM Engines WITH(NOLOCK) where ServerType not like '%Hot-Standby%'";

            List<JobEngineInfo> enginesList = new List<JobEngineInfo>();

            using (SqlCommand cmd = SqlHelper.GetTextCommand(query))
            using (IDataReader rdr = SqlHelper.ExecuteReader(cmd))
            {
                while (rdr.Read())
                {
                    // Columns are read by name, so the SELECT order does not matter here; an empty
                    // table yields an empty list, not null.
                    enginesList.Add(new JobEngineInfo(DatabaseFunctions.GetInt32(rdr, "EngineID"), DatabaseFunctions.GetString(rdr, "ServerName"), DatabaseFunctions.GetString(rdr, "IP"), true));
                }
            }

            return enginesList;
        }

        public static JobEngineInfo GetEngine(int EngineID)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT EngineID, ServerName, IP FROM Engines WITH(NOLOCK) WHERE EngineID = @EngineID"))
            {
                cmd.Parameters.Add("@EngineID", SqlDbType.Int).Value = EngineID;

                using (IDataReader rdr = SqlHelper.ExecuteReader(cmd))
                {
                    // Only the first row is used; the EngineID passed in is reused rather than
                    // read back from the row.
                    if (rdr.Read())
                        return new JobEngineInfo(EngineID, rdr["ServerName"].ToString(), rdr["IP"].ToString(), true);
                }
            }

            // Reached both when the query returns no row and after the reader is disposed, so
            // callers must handle this exception for unknown ids.
            throw new ArgumentOutOfRangeException("EngineId", String.Format("Engine Id {0} does not exist", EngineID));
        }

        [Obsolete("Use GetEngine method. Obsolete since Core 2018.2 Pacman.")]
        public static JobEngineInfo GetEngineWithPollingSettings(int EngineID)
        {
            // Unlike GetEngine, this query takes no NOLOCK hint, and the column order matters
            // because the constructor below reads the intervals by ordinal.
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT EngineID, ServerName, IP, NodePollInterval, InterfacePollInterval, VolumePollInterval, NodeStatPollInterval, InterfaceStatPollInterval, VolumeStatPollInterval, RediscoveryInterval FROM Engines WHERE EngineID = @EngineID"))
            {
                cmd.Parameters.Add("@EngineID", SqlDbType.Int).Value = EngineID;

                using (IDataReader rdr = SqlHelper.ExecuteReader(cmd))
                {
                    if (rdr.Read())
                        return new JobEngineInfo(EngineID, rdr["ServerName"].ToString(), rdr["IP"].ToString(), true, rdr.GetInt16(3), rdr.GetInt16(4), rdr.GetInt16(5), rdr.GetInt16(6), rdr.GetInt16(7), rdr.GetInt16(8), rdr.GetInt16(9));
                }
            }

            throw new ArgumentOutOfRangeException("EngineId", String.Format("Engine Id {0} does not exist", EngineID));
        }

        /// <summary>
        /// Expects "Type:Id", for example "I:42", which splits at index 1 into type "I" and id 42
        /// and picks the interface query.
        /// </summary>
        public static int GetEngineIdForNetObject(string netObject)
        {
            // Without a colon IndexOf gives -1 and the Substring call below throws; a non-numeric
            // id makes Int32.Parse throw.
            int split = netObject.IndexOf(':');
            string type = string.Empty;
            int id = 0;

            type = netObject.Substring(0, split);
            id = Int32.Parse(netObject.Substring(split + 1));

            string query = string.Empty;

            // Only "N", "I" and "V" are handled, and matching is case-sensitive; any other type
            // leaves the query empty and falls through to the exception at the end.
            switch (type)
            {
               case "N":
                    query = "Select EngineId From Nodes Where NodeId = @id";
                    break;
                case "I":
                    query = "Select EngineId From Nodes Where NodeId in (Select NodeId From Interfaces Where interfaceid = @id)";
                    break;
                case "V":
                    query = "Select EngineId From Nodes Where NodeId in (Select NodeId From Volumes Where volumeid = @id)";
                    break;
            }

            if (!string.IsNullOrEmpty(query))
            {
                using (SqlCommand cmd = SqlHelper.GetTextCommand(query))
                {
                    cmd.Parameters.Add("@id", SqlDbType.Int).Value = id;

                    object result = SqlHelper.ExecuteScalar(cmd);

                    // A null result means no owning node was found, which also ends in the
                    // exception below.
                    if (result != null)
                        return (int)result;
                }
            }

            throw new ArgumentOutOfRangeException("netObject", String.Format("Engine Id For {0} does not exist", netObject));
        }

        public static int UpdateNodesPollingEngine(int engineId, int[] nodeIds)
        {

            // Rejects a non-positive engine id and a null or empty node list before any SQL is
            // built.
            if (engineId > 0 && nodeIds != null && nodeIds.Length > 0)
            {

                // The integer ids are joined into the IN list, so {3,7,9} becomes "IN (3,7,9)".
                // The WHERE clause skips nodes already on the target engine, and OUTPUT keeps each
                // changed node's old EngineID. The second UPDATE fills both captions as
                // "ServerName (IP)". The final SELECT returns one row per node that actually
                // moved.
                using (SqlCommand cmd = SqlHelper.GetTextCommand(String.Format(@"DECLARE @Results AS Table (NodeID int NOT NULL, IP_Address nvarchar(50) NULL, Caption nvarchar(255) NULL, Status char(20) NULL, OldEngineID int NULL, OldEngineCaption nvarchar(102) NULL, NewEngineCaption nvarchar(102) NULL );  
                                                                            UPDATE Nodes SET EngineID=@engineId 
                                                                            OUTPUT inserted.NodeID, inserted.IP_Address, inserted.Caption, inserted.Status, deleted.EngineID, NULL, NULL INTO @Results 
                                                                            WHERE NodeID IN ({0}) AND EngineID<>@engineId 
                                                                            UPDATE @Results 
                                                                            SET 
                                                                            	OldEngineCaption = (SELECT ServerName + ' (' + IP + ')' FROM Engines WHERE EngineId = OldEngineID),
                                                                            	NewEngineCaption = (SELECT ServerName + ' (' + IP + ')' FROM Engines WHERE EngineId = @engineId)
                                                                            SELECT NodeID, IP_Address, Caption, Status, OldEngineID, OldEngineCaption, NewEngineCaption FROM @Results", string.Join(",", Array.ConvertAll(nodeIds, Convert.ToString)))))
                {
                    cmd.Parameters.Add("@engineId", SqlDbType.Int).Value = engineId;
                    

                    using (DataTable results = SqlHelper.ExecuteDataTable(cmd))
                    {
                        // Counts only moved nodes: if node 7 in {3,7,9} is already on the engine,
                        // the result is 2.
                        int changedNodes = results.Rows.Count;

                        // publish node status change event for nodes whose engine was changed

                        if (changedNodes > 0)
                        {
                            // Fetched once and reused for every row's notification.
                            IPublisherManager publisher = PublisherClient.Instance;

                            foreach (DataRow r in results.Rows)
                            {
                                int nodeId = 0;

                                // Each row has its own try block, so one failed notification is
                                // logged and the loop goes on to the next node; the database
                                // change is kept either way.
                                try
                                {
                                    // Ordinals follow the final SELECT: 0 NodeID, 1 IP_Address, 2
                                    // Caption, 3 Status, 4 OldEngineID, 5 OldEngineCaption, 6
                                    // NewEngineCaption.
                                    nodeId = r.Field<int>(0);

                                    // notification data
                                    PropertyBag updatedPropertyBag = new PropertyBag
                                    {
                                        { "NodeId", nodeId },
                                        { "EngineID", engineId },
                                        { "EngineCaption", r.Field<string>(6) },
                                        { "IP_Address", r.Field<string>(1) },
                                        { "Caption", r.Field<string>(2) },
                                        { "Status", r.Field<string>(3) }
                                    };

                                    int previousEngineId = 0;

                                    // OldEngineID is nullable in the table variable, so a missing
                                    // value is published as engine 0.
                                    if (r.Field<object>(4) != null && r.Field<object>(4) != DBNull.Value)
                                    {
                                        previousEngineId = r.Field<int>(4);
                                    }

                                    // Differs from the updated bag only in the engine id and
                                    // caption, because the node fields are taken from the same
                                    // output row.
                                    PropertyBag previousPropertyBag = new PropertyBag
                                    {
                                        { "NodeId", nodeId },
                                        { "EngineID", previousEngineId},
                                        { "EngineCaption", r.Field<string>(5) },
                                        { "IP_Address", r.Field<string>(1) },
                                        { "Caption", r.Field<string>(2) },
                                        { "Status", r.Field<string>(3) }
                                    };

                                    // Sends both bags as an instance-modified indication, tagged
                                    // with the current account id, so subscribers can compare the
                                    // old and new engine.
                                    NodeNotification notification = new NodeNotification(IndicationHelper.GetIndicationType(IndicationType.System_InstanceModified), updatedPropertyBag, previousPropertyBag, AccountContext.GetAccountID());

                                    publisher.Publish(notification);
                                }
                                catch (Exception ex)
                                {
                                    log.ErrorFormat("Node indication failed for NodeID={0}: {1}", nodeId, ex);
                                }
                            }
                        }

                        // Returns 0 when every listed node was already on the engine or none
                        // exist, and nothing is published in that case.
                        return changedNodes;
                    }
                }
            }
            else
            {
                // Thrown for the argument checks above, before any database call.
                throw new InvalidParamaterValueException("Invalid parameter value");
            }
        }
    }
}
