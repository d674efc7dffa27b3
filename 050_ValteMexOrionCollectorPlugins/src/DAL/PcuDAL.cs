/*
 * Reads power control unit rows joined to their node from SQL Server and maps each row onto a BL
 * Pcu. It also inserts new units and pushes status changes back in bulk. Every read builds its
 * SELECT from the shared pcu_items column list and hands each row to LoadDataFromReader, which
 * copies columns to properties by column name. The list-returning reads are iterators, so the
 * command and reader stay open while the caller enumerates. SynchronizePcus filters each unit's
 * entity properties down to five status fields and sends them in one call to a static
 * BulkUpdateDAL keyed on PcuID.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.SQL;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Collector.Plugins.BL;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Models;
using Pcu = ValteMex.Orion.Collector.Plugins.BL.Pcu;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
    public class PcuDAL : IPcuDAL
    {
        /// <summary>
        /// Shared column list for every SELECT here. The last two columns come from Nodes, so any
        /// query using it must join Nodes under the alias n. Column names, not positions, decide
        /// which property each value lands in.
        /// </summary>
        internal const string pcu_items = @"pcu.NodeID,
pcu.Name,
pcu.PcuID,
pcu.Model,
pcu.SerialNumber,
pcu.BasicBatteryStatus,
pcu.Status,
pcu.FirmwareVersion,
pcu.ManufactureDateTime,
pcu.RequestInventory,
pcu.PollState,
pcu.AgentId,
pcu.AgentOsType,
pcu.OutputStatus,
pcu.LastFailCause,
pcu.ReplaceIndicator,
n.StatCollection,
n.PollInterval";

        /// <summary>
        /// Reads only the first matching row. Returns null when the PcuID has no row or when its
        /// node is missing from Nodes, since the join is inner.
        /// </summary>
        public Pcu GetPcu(int pcuID)
        {
            string cmdText = string.Format(
                @"SELECT {0}
FROM PowerControlUnit pcu INNER JOIN Nodes n ON n.NodeID = pcu.NodeID
WHERE PcuID=@PcuID ", pcu_items);

            using (SqlCommand command = SqlHelper.GetTextCommand(cmdText))
            {
                command.Parameters.AddWithValue("@PcuID", pcuID);

                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    if (reader.Read())
                    {
                        return LoadDataFromReader(reader);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup keyed on the node; with several units on one node, only the first row the
        /// server returns is loaded.
        /// </summary>
        public Pcu GetPcuByNodeId(int nodeID)
        {
            Pcu pcu = null;
            string cmdText = string.Format(@"SELECT {0} FROM PowerControlUnit pcu INNER JOIN Nodes n ON n.NodeID = pcu.NodeID WHERE pcu.NodeID=@nodeID", pcu_items);

            using (SqlCommand command = SqlHelper.GetTextCommand(cmdText))
            {
                command.Parameters.AddWithValue("@nodeID", nodeID);

                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    if (reader.Read())
                    {
                        pcu = LoadDataFromReader(reader);
                    }
                }
            }

            return pcu;
        }

        /// <summary>
        /// Iterator: no query runs until enumeration starts, and the command and reader stay open
        /// until the caller finishes or disposes the enumerator.
        /// </summary>
        public IEnumerable<Pcu> GetPcus()
        {
            string cmdText = string.Format(@"SELECT {0} FROM PowerControlUnit pcu INNER JOIN Nodes n ON n.NodeID = pcu.NodeID", pcu_items);

            using (SqlCommand command = SqlHelper.GetTextCommand(cmdText))
            using (IDataReader reader = SqlHelper.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    Pcu pcu = LoadDataFromReader(reader);
                    yield return pcu;
                }
            }
        }


        /// <summary>
        /// The empty-name check sits inside an iterator, so ArgumentNullException surfaces on the
        /// first MoveNext rather than at the call. Rows are read WITH(NOLOCK) and limited to units
        /// whose node belongs to the engine with this server name.
        /// </summary>
        public IEnumerable<Pcu> GetPcus(string serverName)
        {
            if (string.IsNullOrEmpty(serverName))
                throw new ArgumentNullException("serverName");

            string sql = string.Format(
@"SELECT {0}
FROM PowerControlUnit pcu WITH(NOLOCK)
    INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = pcu.NodeID
    INNER JOIN Engines e WITH(NOLOCK) ON n.EngineID = e.EngineID
WHERE e.ServerName=@serverName", pcu_items);

            using (SqlCommand command = SqlHelper.GetTextCommand(sql))
            {
                command.Parameters.AddWithValue("serverName", serverName);
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        Pcu pcu = LoadDataFromReader(reader);
                        yield return pcu;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts every listed column except PcuID and returns the identity value SCOPE_IDENTITY
        /// reports for this batch. The value is cast to int in SQL so that the unboxing cast on the
        /// scalar result matches.
        /// </summary>
        public int Insert(Core.Common.Models.Pcu pcu)
        {
            const string sql = @"INSERT INTO PowerControlUnit(
    NodeID,
    Name,
    Model,
    SerialNumber,
    BasicBatteryStatus,
    Status,
    FirmwareVersion,
    ManufactureDateTime,
    RequestInventory,
    PollState,
    AgentId,
    AgentOsType,
    OutputStatus,
    LastFailCause,
    ReplaceIndicator
) VALUES (
    @NodeID,
    @Name,
    @Model,
    @SerialNumber,
    @BasicBatteryStatus,
    @Status,
    @FirmwareVersion,
    @ManufactureDateTime,
    @RequestInventory,
    @PollState,
    @AgentId,
    @AgentOsType,
    @OutputStatus,
    @LastFailCause,
    @ReplaceIndicator
)

SELECT CAST(SCOPE_IDENTITY() AS INT)";

            using (SqlCommand command = SqlHelper.GetTextCommand(sql))
            {
                command.Parameters.AddWithValue("NodeId", pcu.NodeId);
                command.Parameters.AddWithValue("Name", pcu.Name);
                command.Parameters.AddWithValue("Model", pcu.Model);
                command.Parameters.AddWithValue("SerialNumber", pcu.SerialNumber);
                command.Parameters.AddWithValue("BasicBatteryStatus", pcu.BasicBatteryStatus);
                command.Parameters.AddWithValue("Status", pcu.Status);
                command.Parameters.AddWithValue("FirmwareVersion", pcu.FirmwareVersion);
                command.Parameters.AddWithValue("ManufactureDateTime", pcu.ManufactureDateTime);
                command.Parameters.AddWithValue("RequestInventory", pcu.RequestInventory);
                command.Parameters.AddWithValue("PollState", pcu.PollState);
                command.Parameters.AddWithValue("AgentId", pcu.AgentId);
                command.Parameters.AddWithValue("AgentOsType", pcu.AgentOsType);
                command.Parameters.AddWithValue("OutputStatus", pcu.OutputStatus);
                command.Parameters.AddWithValue("LastFailCause", pcu.LastFailCause);
                command.Parameters.AddWithValue("ReplaceIndicator", pcu.ReplaceIndicator);
                return (int)SqlHelper.ExecuteScalar(command);
            }
        }

        /// <summary>
        /// Sets ID from PcuID first, then offers every column to SetPropertyValue under its own
        /// name. The NodeID column also yields ParentEntityIdentifier, so NodeID 42 gives "N:42".
        /// </summary>
        internal static Pcu LoadDataFromReader(IDataReader reader)
        {
            Pcu pcu = new Pcu();

            int pcuIndex = reader.GetOrdinal("PcuID");

            pcu.ID = reader.GetInt32(pcuIndex);

            for (int i = 0; i < reader.FieldCount; i++)
            {
                var propertyName = reader.GetName(i);

                pcu.SetPropertyValue(propertyName, reader.GetValue(i));

                if (propertyName == "NodeID")
                {
                    pcu.ParentEntityIdentifier = "N:" + reader.GetValue(i);
                }
            }

            return pcu;
        }

        /// <summary>
        /// For each unit, collects the properties ProcessUpdates keeps and adds them to one payload
        /// under the unit's ID. A single bulk update is issued only when at least one unit
        /// contributed something; an empty sequence writes nothing.
        /// </summary>
        public void SynchronizePcus(IEnumerable<Pcu> pcus)
        {
            var bulkUpdateData = new BulkUpdatePayload<int>();

            foreach (var pcu in pcus)
            {
                ProcessUpdates(pcu, out var updatedProperties);
                if (updatedProperties.Count > 0)
                {
                    bulkUpdateData.AddValues(pcu.ID, updatedProperties);
                }
            }

            if (!bulkUpdateData.IsEmpty)
            {
                _pcusBulkUpdateDal.UpdateTable(bulkUpdateData);
            }
        }

        /// <summary>
        /// Only BasicBatteryStatus, OutputStatus, Status, LastFailCause and ReplaceIndicator pass
        /// through. Any other property the entity reports is dropped, so writing more PCU columns
        /// means adding a case here.
        /// </summary>
        private void ProcessUpdates(Pcu pcu, out IList<(string PropertyName, object PropertyValue)> updatedProperties)
        {
            updatedProperties = new List<(string PropertyName, object PropertyValue)>();
            var entity = pcu.ToEntity();

            foreach (var property in entity.GetProperties())
            {
                switch (property.Name)
                {
                    case "BasicBatteryStatus":
                        updatedProperties.Add((property.Name, property.Value));
                        break;
                    case "OutputStatus":
                        updatedProperties.Add((property.Name, property.Value));
                        break;
                    case "Status":
                        updatedProperties.Add((property.Name, property.Value));
                        break;
                    case "LastFailCause":
                        updatedProperties.Add((property.Name, property.Value));
                        break;
                    case "ReplaceIndicator":
                        updatedProperties.Add((property.Name, property.Value));
                        break;
                }
            }
        }

        private static readonly Log log = new Log();
        /// <summary>
        /// Static and shared by all instances. It updates rows of PowerControlUnit matched on
        /// PcuID, typed through Metadata.Pcus.PcuTypeMap, so each payload key must be a PcuID.
        /// </summary>
        private static readonly BulkUpdateDAL<int> _pcusBulkUpdateDal = new BulkUpdateDAL<int>("PowerControlUnit", new[] { "PcuID" }, Metadata.Pcus.PcuTypeMap, null);
    }
}
