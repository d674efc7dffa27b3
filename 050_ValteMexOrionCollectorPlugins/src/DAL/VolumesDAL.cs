/*
 * Reads volume rows from SQL Server into BL Volume objects and writes changed volume properties
 * back in bulk. It then recomputes the node child status of each volume whose Status was among
 * those properties. Reads share the volume_items column list and let Volume.LoadDataFromReader
 * fill each object; the list reads are iterators that keep the command and reader open while
 * enumerated. SynchronizeVolumes turns each volume's entity properties into column values through
 * ProcessUpdates and sends them to BulkUpdateDAL keyed on NodeID and VolumeID. Only after that
 * write does it run UpdateVolumeNodeChildStatus, which ranks the node's volume statuses and passes
 * the result to a stored procedure.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.SQL;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Collector.Plugins.BL;
using ValteMex.Orion.Common;
using Volume = ValteMex.Orion.Collector.Plugins.BL.Volume;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
    public class VolumesDAL:IVolumesDAL
    {
        /// <summary>
        /// Every column comes from Volumes under the alias v, so reads need no join.
        /// VolumeDescription is trimmed on the server and aliased back to its own name.
        /// SynchronizedProperties lists the same sixteen names.
        /// </summary>
        internal const string volume_items = @"v.NodeID,
v.Caption,
v.VolumeID,
v.VolumeIndex,
v.PollInterval,
v.StatCollection,
v.RediscoveryInterval,
LTRIM(RTRIM(v.VolumeDescription)) as VolumeDescription,
v.VolumeType,
v.VolumeTypeID,
v.Status,
v.StatusLED,
v.VolumeResponding,
v.UnManaged,
v.UnManageFrom,
v.UnManageUntil";

        /// <summary>
        /// The inner join to Nodes drops a volume whose node row is absent, giving null exactly as
        /// for an unknown VolumeID.
        /// </summary>
        public Volume GetVolume(int volumeID)
        {
            string sql = string.Format(
@"SELECT {0}
FROM Volumes v
    INNER JOIN Nodes n ON n.NodeID = v.NodeID    
WHERE VolumeID=@VolumeID", volume_items);

            using (SqlCommand command = SqlHelper.GetTextCommand(sql))
            {
                command.Parameters.AddWithValue("@VolumeID", volumeID);
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    if (reader.Read())
                    {
                        var volume = new Volume();
                        volume.LoadDataFromReader(reader);
                        return volume;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reads every volume; no query runs until the caller starts enumerating.
        /// </summary>
        public IEnumerable<Volume> GetVolumes()
        {
            string cmdText = string.Format(@"SELECT {0} FROM Volumes v", volume_items);
            using (SqlCommand command = SqlHelper.GetTextCommand(cmdText))
            using (IDataReader reader = SqlHelper.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    var volume = new Volume();
                    volume.LoadDataFromReader(reader);
                    yield return volume;
                }
            }
        }

        /// <summary>
        /// Deferred like GetVolumes(); a node with no volumes yields an empty sequence.
        /// </summary>
        public IEnumerable<Volume> GetVolumes(int nodeID)
        {
            string sql = string.Format(
@"SELECT {0} FROM Volumes v WHERE v.NodeID=@nodeID ", volume_items);

            using (SqlCommand command = SqlHelper.GetTextCommand(sql))
            {
                command.Parameters.AddWithValue("nodeID", nodeID);

                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        var volume = new Volume();
                        volume.LoadDataFromReader(reader);
                        yield return volume;
                    }
                }
            }
        }

        /// <summary>
        /// Fixed position-to-value mapping: 0 is ID; 1 to 4 are size, percent used, space available
        /// and space used; 5 and 6 are the allocation-failure counts. Any other index throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private object EnumerableDataReaderValuesVolumeSyncCalc(int index, Volume item)
        {
            switch (index)
            {
                case 0:
                    return item.ID;
                case 1:
                    return item.VolumeSize;
                case 2:
                    return item.VolumePercentUsed;
                case 3:
                    return item.VolumeSpaceAvailable;
                case 4:
                    return item.VolumeSpaceUsed;
                case 5:
                    return item.VolumeAllocationFailuresThisHour;
                case 6:
                    return item.VolumeAllocationFailuresToday;
                default:
                    throw new ArgumentOutOfRangeException("index", index, "Value not supported");
            }
        }

        /// <summary>
        /// The value is matched against Engines.ServerName. As an iterator, it throws
        /// ArgumentNullException for null or empty input only when enumeration begins, not at the
        /// call.
        /// </summary>
        public IEnumerable<Volume> GetVolumes(string legacyName)
        {
            if (string.IsNullOrEmpty(legacyName))
                throw new ArgumentNullException("legacyName");

            string sql = string.Format(
@"SELECT {0} 
FROM Volumes v WITH(NOLOCK)
    INNER JOIN Nodes n WITH(NOLOCK) ON n.NodeID = v.NodeID
    INNER JOIN Engines e ON n.EngineID = e.EngineID
WHERE e.ServerName=@serverName", volume_items);

            using (SqlCommand command = SqlHelper.GetTextCommand(sql))
            {
                command.Parameters.AddWithValue("serverName", legacyName);
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        var volume = new Volume();
                        volume.LoadDataFromReader(reader);
                        yield return volume;
                    }
                }
            }
        }

        /// <summary>
        /// Keys each payload entry as {NodeID, VolumeID}, the order of the key columns given to
        /// _volumesBulkUpdateDal. A volume is queued for status recomputation if its entity listed
        /// Status. That recomputation follows the table write so its query sees the new statuses.
        /// </summary>
        public void SynchronizeVolumes(IEnumerable<Volume> volumes)
        {
            var bulkUpdateData = new BulkUpdatePayload<int[]>();
            var updatedStatusVolumes = new List<Volume>();

            foreach (var volume in volumes)
            {
                ProcessUpdates(volume, out var statusUpdated, out var updatedProperties);
                if (statusUpdated) updatedStatusVolumes.Add(volume);
                if (updatedProperties.Count > 0)
                {
                    bulkUpdateData.AddValues(new[] {volume.NodeID, volume.ID}, updatedProperties);
                }
            }

            // With nothing to write, the method returns before the status step, so queued volumes
            // are not recomputed either.
            if (bulkUpdateData.IsEmpty)
            {
                return;
            }

            _volumesBulkUpdateDal.UpdateTable(bulkUpdateData);

            // One query and one stored procedure call per queued volume; several volumes on one
            // node recompute that node several times.
            updatedStatusVolumes.ForEach(UpdateVolumeNodeChildStatus);
        }

        /// <summary>
        /// Unlike the PCU writer, this is a per-instance field. It updates Volumes rows matched on
        /// NodeID then VolumeID, typed through Metadata.Volumes.VolumesTypeMap.
        /// </summary>
        internal readonly BulkUpdateDAL<int[]> _volumesBulkUpdateDal = new BulkUpdateDAL<int[]>("Volumes", new[] {"NodeID", "VolumeID"}, Metadata.Volumes.VolumesTypeMap, null);

        /// <summary>
        /// Membership test against SynchronizedProperties using the default ordinal, case-sensitive
        /// string comparison, so "status" is not a match.
        /// </summary>
        public static bool IsSynchronizedVolumeProperty(string propertyName)
        {
            return SynchronizedProperties.Contains(propertyName);
        }

        private static readonly Log log = new Log();
        private static readonly HashSet<string> SynchronizedProperties = new HashSet<string>
        {
            "NodeID"                ,
            "Caption"                ,
            "VolumeID"                ,
            "VolumeIndex"                ,
            "PollInterval"                ,
            "StatCollection"                ,
            "RediscoveryInterval"                ,
            "VolumeDescription"                ,
            "VolumeType"                ,
            "VolumeTypeID"                ,
            "Status"                ,
            "StatusLED"                ,
            "VolumeResponding"                ,
            "UnManaged"                ,
            "UnManageFrom"                ,
            "UnManageUntil"   
        };
        /// <summary>
        /// Translates entity properties into column writes. Status sets statusUpdated wherever it
        /// appears and is written through the default case. The keys, UnManageFrom, UnManageUntil
        /// and AgentAddress are never written.
        /// </summary>
        private static void ProcessUpdates(Volume volume, out bool statusUpdated, out IList<(string PropertyName, object PropertyValue)> updatedProperties)
        {
            statusUpdated = false;
            updatedProperties = new List<(string PropertyName, object PropertyValue)>();
            var entity = volume.ToEntity();

            foreach (var property in entity.GetProperties())
            {
                statusUpdated = statusUpdated || property.Name == "Status";
                switch (property.Name)
                {
                    case "VolumeType":
                        // The guard reads the volume's own VolumeType, not the property value.
                        // When it is empty, neither VolumeType nor its icon is written.
                        if (string.IsNullOrEmpty(volume.VolumeType))
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.DebugFormat($"VolumeType of volume {volume.ID} is null.");
                            }

                            break;
                        }
                        updatedProperties.Add((property.Name, property.Value));
                        // Derives the icon column from the type with spaces removed, so "Fixed
                        // Disk" becomes "FixedDisk.gif".
                        var volumeType = (property.Value as string ?? string.Empty).Replace(" ", "");
                        updatedProperties.Add(("VolumeTypeIcon", volumeType + ".gif"));
                        break;
                    case "VolumeResponding":
                        // Stored as "Y" or "N". The unboxing cast throws if the value is not a
                        // bool, including null.
                        var response = (bool) property.Value ? "Y" : "N";
                        updatedProperties.Add((property.Name, response));
                        break;
                    case "VolumeTypeIcon":
                        // This throw leaves SynchronizeVolumes before any write, so no volume in
                        // the batch is updated.
                        throw new InvalidOperationException("VolumeTypeIcon is a calculated column and cannot be changed directly");
                    case "UnManageFrom":
                        break;
                    case "UnManageUntil":
                        break;
                    case "NodeID":
                    case "VolumeID":
                    case "AgentAddress":
                        break;
                    default:
                        updatedProperties.Add((property.Name, property.Value));
                        break;
                }
            }
        }

        /// <summary>
        /// Rolls the statuses of every volume on the volume's node into one worst/best pair, a
        /// severity and a description. It hands them to swsp_SetNodeChildStatus for that node.
        /// </summary>
        private static void UpdateVolumeNodeChildStatus(Volume volume)
        {
            int bestStatus;
            int worstStatus;
            int severity;
            string statusDescription;
            // Returns one row per distinct status on the node, ordered by StatusInfo.Ranking
            // ascending. Caption is the smallest volume caption within that status.
            const string selectStatusesBelonginsToVolumeChildQuery = "SELECT MIN(i.Caption) as Caption, Status, si.ShortDescription, si.Ranking " +
                                                                     "FROM Volumes i JOIN StatusInfo si on i.Status = si.StatusId " +
                                                                     "WHERE i.NodeID = @NodeID " +
                                                                     "GROUP BY i.Status, si.ShortDescription, si.Ranking " +
                                                                     "ORDER BY si.Ranking";
            using (var query = SqlHelper.GetTextCommand(selectStatusesBelonginsToVolumeChildQuery))
            {
                // The value passed to AddWithValue is replaced at once by assigning Value, so the
                // parameter carries the node ID.
                query.Parameters.AddWithValue("@NodeID", SqlDbType.Int).Value = volume.NodeID;

                var dataTable = SqlHelper.ExecuteDataTable(query);

                var statuses = dataTable.AsEnumerable().Select(row => row.Field<int>("Status"));

                // The first row, with the lowest Ranking, is taken as worst and the last as best.
                // The node needs at least one volume row, or First throws
                // InvalidOperationException.
                worstStatus = statuses.First();
                bestStatus = statuses.Last();

                var volumeName = dataTable.Rows[0].Field<string>("Caption");
                var shortDescription = dataTable.Rows[0].Field<string>("ShortDescription");
                // Built from the first row; for example, caption "Data" with description
                // "Critical" gives "Data Critical".
                statusDescription = volumeName + " " + shortDescription;
            }

            // Maps the worst status to a severity: Down 1000; Undefined 800; Unknown, Unmanaged
            // and Unreachable 500; Critical 200; Warning 100; Up 0. Up also clears the
            // description, and any other value throws.
            switch ((NodeStatus) worstStatus)
            {
                case NodeStatus.Up:
                    severity = 0;
                    statusDescription = null;
                    break;
                case NodeStatus.Warning:
                    severity = 100;
                    break;
                case NodeStatus.Critical:
                    severity = 200;
                    break;
                case NodeStatus.Down:
                    severity = 1000;
                    break;
                case NodeStatus.Undefined:
                    severity = 800;
                    break;
                case NodeStatus.Unknown:
                case NodeStatus.Unmanaged:
                case NodeStatus.Unreachable:
                    severity = 500;
                    break;
                default:
                    throw new IndexOutOfRangeException($"Unknown status for volume {volume.ID}.");
            }

            using (SqlCommand query = SqlHelper.GetStoredProcCommand("swsp_SetNodeChildStatus"))
            {
                query.Parameters.AddWithValue("@id", SqlDbType.Int).Value = volume.NodeID;
                query.Parameters.AddWithValue("@entitytype", SqlDbType.Int).Value = "Orion.Volumes";
                query.Parameters.AddWithValue("@severity", SqlDbType.Int).Value = severity;
                query.Parameters.AddWithValue("@beststatus", SqlDbType.Int).Value = bestStatus;
                query.Parameters.AddWithValue("@worststatus", SqlDbType.Int).Value = worstStatus;
                // A null description, which only Up produces, is sent as DBNull.
                query.Parameters.AddWithValue("@statusdesc", SqlDbType.Int).Value = (object) statusDescription ?? DBNull.Value;
                
                SqlHelper.ExecuteNonQuery(query);
            }
        }
    }
}
