/*
 * Reads and writes rows of the DiscoveredPollers table, each linking a poller type to a net object
 * id and net object type. StoreDiscoveredPollers is the write path: it loads every stored row
 * through GetAllStoredPollers, lets GetSqlSubsets split the incoming list into new and existing
 * (PollerType, NetObjectId) pairs, and then runs one parameterised INSERT and one UPDATE over
 * those subsets through ExecuteNonQueryForCollection. The delete methods remove rows by poller
 * type pattern, by net object id, or all at once, and the three readers build
 * StoredDiscoveredPoller objects from the same four leading columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.Data.DAL.Discovery
{
  public class DiscoveredPollersDAL : DirectDatabaseAccessorBase,
    IDiscoveredPollersDataAccessor
  {
    public void DeleteDiscoveredPollersByPollerTypes(
      params string[] pollerTypes)
    {
      this.InitValidator();
      if (pollerTypes != null)
      {
        if (pollerTypes.Length != 0)
        {
          StringBuilder stringBuilder = new StringBuilder();
          System.Data.Common.DbParameter[] dbParameterArray = new System.Data.Common.DbParameter[pollerTypes.Length];
          for (int index = 0; index < pollerTypes.Length; ++index)
          {
            if (index != 0)
              stringBuilder.Append(" OR ");
            stringBuilder.AppendFormat("[PollerType] LIKE @pollerType{0}", index);
            dbParameterArray[index] = this.provider.ProvideDbParameter(string.Format("pollerType{0}", index), pollerTypes[index]);
          }
          string str = string.Format("DELETE FROM [DiscoveredPollers] WHERE ({0})", stringBuilder);
          List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>();
          parameters.AddRange(dbParameterArray);
          this.sqlHelper.ExecuteNonQuery(null, str, parameters.ToArray());
          return;
        }
      }
      throw new ArgumentNullException("pollerTypes");
    }

    public void DeleteAllDiscoveredPollers()
    {
      this.InitValidator();
      this.sqlHelper.ExecuteNonQuery("DELETE FROM [DiscoveredPollers]");
    }

    /// <summary>
    /// Removes every poller row for one node; the id is compared only against NetObjectId, whatever
    /// the row's NetObjectType.
    /// </summary>
    public void DeleteDiscoveredPollerByNodeId(int nodeId)
    {
      this.InitValidator();
      this.sqlHelper.ExecuteNonQuery(null, "DELETE FROM [DiscoveredPollers] WHERE NetObjectId = @nodeId", this.provider.ProvideDbParameter(nameof (nodeId), DbType.Int32, nodeId));
    }

    /// <summary>
    /// Upserts the given pollers keyed by (PollerType, NetObjectId). A null list throws and an
    /// empty list returns before any database read. The three parameters are created without values
    /// and shared by both statements; ExecuteNonQueryForCollection supplies the per-row values in
    /// the same order.
    /// </summary>
    public void StoreDiscoveredPollers(
      List<StoredDiscoveredPoller> pollers)
    {
      this.InitValidator();
      if (pollers == null)
        throw new ArgumentNullException(nameof (pollers));
      if (pollers.Count == 0)
        return;
      List<StoredDiscoveredPoller> toInsert;
      List<StoredDiscoveredPoller> toUpdate;
      this.GetSqlSubsets(pollers, out toInsert, out toUpdate);
      System.Data.Common.DbParameter dbParameter1 = this.provider.ProvideDbParameter("parNetObjectID", DbType.Int32);
      System.Data.Common.DbParameter dbParameter2 = this.provider.ProvideDbParameter("parNetObjectType", DbType.String);
      System.Data.Common.DbParameter dbParameter3 = this.provider.ProvideDbParameter("parPollerType", DbType.String);
      List<System.Data.Common.DbParameter> sqlParameters = new List<System.Data.Common.DbParameter>()
      {
        dbParameter1,
        dbParameter2,
        dbParameter3
      };
      // Inserts run before updates, so when a new key appears twice in the input, the UPDATE made
      // for the second copy (see GetSqlSubsets) applies to the row just inserted.
      this.ExecuteNonQueryForCollection("INSERT INTO [DiscoveredPollers] \r\n                                   (\r\n                                        NetObjectId,\r\n                                        NetObjectType, PollerType\r\n                                   )\r\n                                   VALUES\r\n                                   (\r\n                                        @parNetObjectID,\r\n                                        @parNetObjectType, @parPollerType\r\n                                   )", toInsert, sqlParameters);
      // The UPDATE is keyed on NetObjectId and PollerType, so it rewrites only the rows that
      // match the poller being updated.
      this.ExecuteNonQueryForCollection("UPDATE [DiscoveredPollers]\r\n                               SET NetObjectType = @parNetObjectType, PollerType = @parPollerType\r\n                               WHERE NetObjectId = @parNetObjectID AND PollerType = @parPollerType", toUpdate, sqlParameters);
    }

    /// <summary>
    /// Returns the whole table. Because the query is SELECT *, columns are read by ordinal as Id,
    /// NetObjectId, NetObjectType, PollerType, so the mapping depends on the table's column order;
    /// the two string columns are read with string.Empty as their default. StoreDiscoveredPollers
    /// calls this on every store, so each store first reads the full table.
    /// </summary>
    public List<StoredDiscoveredPoller> GetAllStoredPollers()
    {
      this.InitValidator();
      return this.sqlHelper.ExecuteReader<List<StoredDiscoveredPoller>>(null, "SELECT * FROM [DiscoveredPollers]", reader =>
      {
        List<StoredDiscoveredPoller> storedDiscoveredPollerList = new List<StoredDiscoveredPoller>();
        while (reader.Read())
        {
          int id = reader.GetInt32(0);
          int netObjectId = reader.GetInt32(1);
          string netObjectType = DirectDatabaseAccessorBase.ValueOrDefault<string>(reader, 2, string.Empty);
          string pollerType = DirectDatabaseAccessorBase.ValueOrDefault<string>(reader, 3, string.Empty);
          StoredDiscoveredPoller discoveredPoller = new StoredDiscoveredPoller();
          discoveredPoller.Id = id;
          discoveredPoller.NetObjectId = netObjectId;
          discoveredPoller.NetObjectType = netObjectType;
          discoveredPoller.PollerType = pollerType;
          storedDiscoveredPollerList.Add(discoveredPoller);
        }
        return storedDiscoveredPollerList;
      }, Array.Empty<System.Data.Common.DbParameter>());
    }

    /// <summary>
    /// Returns pollers whose NetObjectId is in ids; a null or empty array returns an empty list
    /// without running a query.
    /// </summary>
    public List<StoredDiscoveredPoller> FetchAllByNodeIds(
      int[] ids)
    {
      this.InitValidator();
      if (ids == null || ids.Length == 0)
        return new List<StoredDiscoveredPoller>();
      // Builds the IN list by prefixing each id with ", " and dropping the first two characters:
      // {3, 7} gives ", 3, 7" and then "3, 7". The empty case has already returned, so Remove(0,
      // 2) always has a prefix to strip. The ids are formatted straight into the query text, so
      // the reader receives no parameters.
      string s = ids.Aggregate<int, string>(string.Empty, (current, id) => current + string.Format(", {0}", id)).Remove(0, 2);
      string query = string.Format("SELECT * FROM DiscoveredPollers WHERE NetObjectId in ({0})", s);
      return this.sqlHelper.ExecuteReader<List<StoredDiscoveredPoller>>(null, query, reader =>
      {
        List<StoredDiscoveredPoller> discoveredPollerList = new List<StoredDiscoveredPoller>();
        while (reader.Read())
        {
          int id = reader.GetInt32(0);
          int netObjectId = reader.GetInt32(1);
          string netObjectType = DirectDatabaseAccessorBase.ValueOrDefault<string>(reader, 2, string.Empty);
          string pollerType = DirectDatabaseAccessorBase.ValueOrDefault<string>(reader, 3, string.Empty);
          StoredDiscoveredPoller discoveredPoller = new StoredDiscoveredPoller();
          discoveredPoller.Id = id;
          discoveredPoller.NetObjectId = netObjectId;
          discoveredPoller.NetObjectType = netObjectType;
          discoveredPoller.PollerType = pollerType;
          discoveredPollerList.Add(discoveredPoller);
        }
        return discoveredPollerList;
      }, Array.Empty<System.Data.Common.DbParameter>());
    }

    /// <summary>
    /// Returns pollers matching both the net object id and the net object type; the type parameter
    /// is declared as a string of size 10.
    /// </summary>
    public List<StoredDiscoveredPoller> GetStoredPollersAssociatedWithNetObject(
      int netObjectId,
      string netObjectType)
    {
      this.InitValidator();
      System.Data.Common.DbParameter[] parameters = new System.Data.Common.DbParameter[2]
      {
        this.provider.ProvideDbParameter("@netObjId", DbType.Int32, netObjectId),
        this.provider.ProvideDbParameter("@netObjType", DbType.String, 10, netObjectType)
      };
      return this.sqlHelper.ExecuteReader<List<StoredDiscoveredPoller>>(null, "SELECT * FROM [DiscoveredPollers] WHERE NetObjectId = @netObjId AND  NetObjectType = @netObjType", reader =>
      {
        List<StoredDiscoveredPoller> discoveredPollerList = new List<StoredDiscoveredPoller>();
        while (reader.Read())
        {
          int id = reader.GetInt32(0);
          int netObjectId = reader.GetInt32(1);
          string netObjectType = DirectDatabaseAccessorBase.ValueOrDefault<string>(reader, 2, string.Empty);
          string pollerType = DirectDatabaseAccessorBase.ValueOrDefault<string>(reader, 3, string.Empty);
          StoredDiscoveredPoller discoveredPoller = new StoredDiscoveredPoller();
          discoveredPoller.Id = id;
          discoveredPoller.NetObjectId = netObjectId;
          discoveredPoller.NetObjectType = netObjectType;
          discoveredPoller.PollerType = pollerType;
          discoveredPollerList.Add(discoveredPoller);
        }
        return discoveredPollerList;
      }, parameters);
    }

    /// <summary>
    /// Splits pollers against one snapshot of the stored table, matching on PollerType and
    /// NetObjectId together. A poller whose pair is not stored goes to toInsert the first time the
    /// pair is seen; any other poller goes to toUpdate unless that pair is already there, so later
    /// duplicates of a stored pair are dropped and the first one wins. A new pair listed twice
    /// lands once in each list: two copies of (X, 5) when (X, 5) is not stored give one insert and
    /// one update, and a third copy is ignored.
    /// </summary>
    private void GetSqlSubsets(
      IEnumerable<StoredDiscoveredPoller> pollers,
      out List<StoredDiscoveredPoller> toInsert,
      out List<StoredDiscoveredPoller> toUpdate)
    {
      toInsert = new List<StoredDiscoveredPoller>();
      toUpdate = new List<StoredDiscoveredPoller>();
      List<StoredDiscoveredPoller> storedPollers = this.GetAllStoredPollers();
      foreach (StoredDiscoveredPoller poller in pollers)
      {
        bool flag = storedPollers.Any<StoredDiscoveredPoller>(stored =>
        {
          if (stored.PollerType == poller.PollerType)
            return stored.NetObjectId == poller.NetObjectId;
          return false;
        });
        if (!flag && !toInsert.Any<StoredDiscoveredPoller>(stored =>
        {
          if (stored.PollerType == poller.PollerType)
            return stored.NetObjectId == poller.NetObjectId;
          return false;
        }))
          toInsert.Add(poller);
        else if (!toUpdate.Any<StoredDiscoveredPoller>(stored =>
        {
          if (stored.PollerType == poller.PollerType)
            return stored.NetObjectId == poller.NetObjectId;
          return false;
        }))
          toUpdate.Add(poller);
      }
    }

    /// <summary>
    /// Turns each poller into an ArrayList of NetObjectId, NetObjectType and PollerType, kept in
    /// the same order as the parameter list, with null strings replaced by string.Empty, and hands
    /// query, parameters and rows to sqlHelper in a single call. An empty collection yields an
    /// empty row list.
    /// </summary>
    private void ExecuteNonQueryForCollection(
      string query,
      IEnumerable<StoredDiscoveredPoller> collection,
      List<System.Data.Common.DbParameter> sqlParameters)
    {
      List<ArrayList> data = collection.Select<StoredDiscoveredPoller, ArrayList>(entry => new ArrayList()
      {
        entry.NetObjectId,
        entry.NetObjectType ?? string.Empty,
        entry.PollerType ?? string.Empty
      }).ToList<ArrayList>();
      this.sqlHelper.ExecuteNonQuery(null, query, sqlParameters, data);
    }
  }
}
