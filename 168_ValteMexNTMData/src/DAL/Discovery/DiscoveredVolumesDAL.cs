/*
 * Maintains the DiscoveredVolumes table, where each row is keyed by a discovered node id and a
 * volume index and carries a description. StoreDiscoveredVolumes reads the whole table through
 * GetAllVolumes, GetSqlSubsets sorts the input into new and existing keys, and
 * ExecuteNonQueryForCollection runs an INSERT for the new ones and an UPDATE of the description
 * for the rest. Deletes clear the whole table or one node's rows, and the two readers select the
 * three columns by name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.Data.DAL.Discovery
{
  public class DiscoveredVolumesDAL : DirectDatabaseAccessorBase,
    IDiscoveredVolumesDataAccessor
  {
    /// <summary>
    /// Upserts volumes keyed by (DiscoveredNodeId, VolumeIndex); only VolumeDescription changes on
    /// update. A null list throws, an empty one returns before reading the table, and the three
    /// unvalued parameters are shared by both statements, receiving per-row values in the order
    /// node id, index, description.
    /// </summary>
    public void StoreDiscoveredVolumes(
      List<StoredDiscoveredVolume> volumes)
    {
      this.InitValidator();
      if (volumes == null)
        throw new ArgumentNullException(nameof (volumes));
      if (volumes.Count == 0)
        return;
      List<StoredDiscoveredVolume> toInsert;
      List<StoredDiscoveredVolume> toUpdate;
      this.GetSqlSubsets(volumes, out toInsert, out toUpdate);
      System.Data.Common.DbParameter dbParameter1 = this.provider.ProvideDbParameter("parDiscoveredNodeID", DbType.Int32);
      System.Data.Common.DbParameter dbParameter2 = this.provider.ProvideDbParameter("parVolumeIndex", DbType.Int32);
      System.Data.Common.DbParameter dbParameter3 = this.provider.ProvideDbParameter("parVolumeDescription", DbType.String);
      List<System.Data.Common.DbParameter> sqlParameters = new List<System.Data.Common.DbParameter>()
      {
        dbParameter1,
        dbParameter2,
        dbParameter3
      };
      // The INSERT runs first, so an UPDATE produced for a repeated new key finds the row it just
      // wrote.
      this.ExecuteNonQueryForCollection("INSERT INTO [DiscoveredVolumes] \r\n                                   (\r\n                                        DiscoveredNodeId,\r\n                                        VolumeIndex, VolumeDescription\r\n                                   )\r\n                                   VALUES\r\n                                   (\r\n                                        @parDiscoveredNodeID,\r\n                                        @parVolumeIndex, @parVolumeDescription\r\n                                   )", toInsert, sqlParameters);
      this.ExecuteNonQueryForCollection("UPDATE [DiscoveredVolumes]\r\n                                SET VolumeDescription = @parVolumeDescription\r\n                                WHERE DiscoveredNodeId = @parDiscoveredNodeID AND VolumeIndex = @parVolumeIndex", toUpdate, sqlParameters);
    }

    public void DeleteDiscoveredVolumes()
    {
      this.InitValidator();
      this.sqlHelper.ExecuteNonQuery("DELETE FROM [DiscoveredVolumes]");
    }

    /// <summary>
    /// Removes all volumes of one node; here the parameter name is given with its @ prefix.
    /// </summary>
    public void DeleteDiscoveredVolumesByNodeId(int nodeId)
    {
      this.InitValidator();
      this.sqlHelper.ExecuteNonQuery(null, "DELETE FROM [DiscoveredVolumes] WHERE DiscoveredNodeId = @id", this.provider.ProvideDbParameter("@id", DbType.Int32, nodeId));
    }

    /// <summary>
    /// The explicit column list fixes ordinals 0 to 2 regardless of table layout. The description
    /// is read with null as its default, while writes store a null description as string.Empty.
    /// </summary>
    public IList<StoredDiscoveredVolume> GetAllVolumes()
    {
      this.InitValidator();
      return this.sqlHelper.ExecuteReader<List<StoredDiscoveredVolume>>(null, "SELECT DiscoveredNodeId, VolumeIndex, VolumeDescription\r\n                                FROM [DiscoveredVolumes]", reader =>
      {
        List<StoredDiscoveredVolume> storedDiscoveredVolumeList = new List<StoredDiscoveredVolume>();
        while (reader.Read())
        {
          int discoveredNodeId = reader.GetInt32(0);
          int volumeIndex = reader.GetInt32(1);
          string volumeDescription = DirectDatabaseAccessorBase.ValueOrDefault<string>(reader, 2, null);
          StoredDiscoveredVolume discoveredVolume = new StoredDiscoveredVolume();
          discoveredVolume.DiscoveredNodeId = discoveredNodeId;
          discoveredVolume.VolumeIndex = volumeIndex;
          discoveredVolume.VolumeDescription = volumeDescription;
          storedDiscoveredVolumeList.Add(discoveredVolume);
        }
        return storedDiscoveredVolumeList;
      }, Array.Empty<System.Data.Common.DbParameter>());
    }

    public List<StoredDiscoveredVolume> FetchAllByNodeIds(int[] ids)
    {
      this.InitValidator();
      if (ids == null || ids.Length == 0)
        return new List<StoredDiscoveredVolume>();
      // Joins ids as ", 4, 9" and strips the leading two characters to get "4, 9"; the empty case
      // returned above, so there is always a prefix to remove.
      string s = ids.Aggregate<int, string>(string.Empty, (current, id) => current + string.Format(", {0}", id)).Remove(0, 2);
      string query = string.Format("SELECT DiscoveredNodeId, VolumeIndex, VolumeDescription\r\n                                FROM [DiscoveredVolumes] WHERE DiscoveredNodeId in ({0})", s);
      return this.sqlHelper.ExecuteReader<List<StoredDiscoveredVolume>>(null, query, reader =>
      {
        List<StoredDiscoveredVolume> discoveredVolumeList = new List<StoredDiscoveredVolume>();
        while (reader.Read())
        {
          int discoveredNodeId = reader.GetInt32(0);
          int volumeIndex = reader.GetInt32(1);
          string volumeDescription = DirectDatabaseAccessorBase.ValueOrDefault<string>(reader, 2, null);
          StoredDiscoveredVolume discoveredVolume = new StoredDiscoveredVolume();
          discoveredVolume.DiscoveredNodeId = discoveredNodeId;
          discoveredVolume.VolumeIndex = volumeIndex;
          discoveredVolume.VolumeDescription = volumeDescription;
          discoveredVolumeList.Add(discoveredVolume);
        }
        return discoveredVolumeList;
      }, Array.Empty<System.Data.Common.DbParameter>());
    }

    /// <summary>
    /// Each ArrayList holds node id, volume index and description in the parameter order, with a
    /// null description written as string.Empty.
    /// </summary>
    private void ExecuteNonQueryForCollection(
      string query,
      IEnumerable<StoredDiscoveredVolume> collection,
      List<System.Data.Common.DbParameter> sqlParameters)
    {
      List<System.Collections.ArrayList> data = collection.Select<StoredDiscoveredVolume, System.Collections.ArrayList>(entry => new System.Collections.ArrayList()
      {
        entry.DiscoveredNodeId,
        entry.VolumeIndex,
        entry.VolumeDescription ?? string.Empty
      }).ToList<System.Collections.ArrayList>();
      this.sqlHelper.ExecuteNonQuery(null, query, sqlParameters, data);
    }

    /// <summary>
    /// Matches on DiscoveredNodeId and VolumeIndex against one snapshot of the stored table. An
    /// unstored key goes to toInsert on first sight; a stored key, or a repeat of a new key, goes
    /// to toUpdate once. For (node 2, index 1) listed twice and not stored, the first copy is
    /// inserted, the second updates it, and further copies are ignored.
    /// </summary>
    private void GetSqlSubsets(
      IEnumerable<StoredDiscoveredVolume> volumes,
      out List<StoredDiscoveredVolume> toInsert,
      out List<StoredDiscoveredVolume> toUpdate)
    {
      toInsert = new List<StoredDiscoveredVolume>();
      toUpdate = new List<StoredDiscoveredVolume>();
      IList<StoredDiscoveredVolume> storedVolumes = this.GetAllVolumes();
      foreach (StoredDiscoveredVolume volume in volumes)
      {
        bool flag = storedVolumes.Any<StoredDiscoveredVolume>(stored =>
        {
          if (stored.DiscoveredNodeId == volume.DiscoveredNodeId)
            return stored.VolumeIndex == volume.VolumeIndex;
          return false;
        });
        if (!flag && !toInsert.Any<StoredDiscoveredVolume>(stored =>
        {
          if (stored.DiscoveredNodeId == volume.DiscoveredNodeId)
            return stored.VolumeIndex == volume.VolumeIndex;
          return false;
        }))
          toInsert.Add(volume);
        else if (!toUpdate.Any<StoredDiscoveredVolume>(stored =>
        {
          if (stored.DiscoveredNodeId == volume.DiscoveredNodeId)
            return stored.VolumeIndex == volume.VolumeIndex;
          return false;
        }))
          toUpdate.Add(volume);
      }
    }
  }
}
