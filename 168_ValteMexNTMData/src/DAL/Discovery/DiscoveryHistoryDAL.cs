/*
 * Reads and writes DiscoveryHistory rows, each with a profile id, name, creation date, status,
 * description and an IsDeleted flag. Every reader maps rows through ReadHistory, the default
 * listing hides rows marked IsDeleted, and deletion by id is soft unless a permanent delete is
 * requested. Inserts go one row at a time, with InsertMany looping over Insert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.Data.DAL.Discovery
{
  public class DiscoveryHistoryDAL : DirectDatabaseAccessorBase,
    IDiscoveryHistoryDataAccessor
  {
    public List<DiscoveryHistory> GetAllDiscoveryHistory()
    {
      this.InitValidator();
      return this.GetAllDiscoveryHistory(false);
    }

    /// <summary>
    /// Lists history newest first by DateCreated. With withDeleted false, only rows whose IsDeleted
    /// equals false are returned; otherwise soft-deleted rows are included.
    /// </summary>
    public List<DiscoveryHistory> GetAllDiscoveryHistory(
      bool withDeleted)
    {
      this.InitValidator();
      if (withDeleted)
        return this.sqlHelper.ExecuteReader<List<DiscoveryHistory>>(null, "SELECT * FROM DiscoveryHistory order by DateCreated desc", reader =>
        {
          List<DiscoveryHistory> discoveryHistoryList = new List<DiscoveryHistory>();
          while (reader.Read())
            discoveryHistoryList.Add(this.ReadHistory(reader));
          return discoveryHistoryList;
        }, Array.Empty<System.Data.Common.DbParameter>());
      return this.sqlHelper.ExecuteReader<List<DiscoveryHistory>>(null, "SELECT * FROM DiscoveryHistory WHERE IsDeleted = @isDeleted order by DateCreated desc", reader =>
      {
        List<DiscoveryHistory> discoveryHistoryList = new List<DiscoveryHistory>();
        while (reader.Read())
          discoveryHistoryList.Add(this.ReadHistory(reader));
        return discoveryHistoryList;
      }, this.provider.ProvideDbParameter("@isDeleted", false));
    }

    /// <summary>
    /// Reads every row with exactly the given DateCreated and keeps the last one read; no match
    /// returns null. The query has no ORDER BY, so which row is returned among several with the
    /// same date is not fixed.
    /// </summary>
    public DiscoveryHistory GetDiscoveryHistoryByCreationDate(
      DateTime date)
    {
      return this.sqlHelper.ExecuteReader<DiscoveryHistory>(null, "SELECT * FROM DiscoveryHistory WHERE DateCreated = @date", reader =>
      {
        DiscoveryHistory discoveryHistory = null;
        while (reader.Read())
          discoveryHistory = this.ReadHistory(reader);
        return discoveryHistory;
      }, this.provider.ProvideDbParameter("@date", DbType.DateTime, date));
    }

    /// <summary>
    /// Returns the row with the given Id, including a soft-deleted one, or null when there is none.
    /// </summary>
    public DiscoveryHistory GetDiscoveryHistoryById(
      int id)
    {
      return this.sqlHelper.ExecuteReader<DiscoveryHistory>(null, "SELECT * FROM DiscoveryHistory WHERE Id = @id", reader =>
      {
        DiscoveryHistory discoveryHistory = null;
        while (reader.Read())
          discoveryHistory = this.ReadHistory(reader);
        return discoveryHistory;
      }, this.provider.ProvideDbParameter("@id", DbType.Int32, id));
    }

    /// <summary>
    /// Skips a null entry. DiscoveryProfileId is sent in its string form, though ReadHistory reads
    /// it back with GetGuid, and IsDeleted is always written as false.
    /// </summary>
    public void Insert(DiscoveryHistory discoveryHistory)
    {
      this.InitValidator();
      if (discoveryHistory == null)
        return;
      this.sqlHelper.ExecuteNonQuery(null, "INSERT INTO DiscoveryHistory (DiscoveryProfileId, Name, DateCreated, DiscoveryStatus, Description, IsDeleted) VALUES \r\n                (@DiscoveryProfileId, @Name, @DateCreated, @DiscoveryStatus, @Description, @IsDeleted)", this.provider.ProvideDbParameter("@DiscoveryProfileId", discoveryHistory.DiscoveryProfileId.ToString()), this.provider.ProvideDbParameter("@Name", discoveryHistory.Name), this.provider.ProvideDbParameter("@DateCreated", discoveryHistory.DateCreated), this.provider.ProvideDbParameter("@DiscoveryStatus", discoveryHistory.DiscoveryStatus), this.provider.ProvideDbParameter("@Description", discoveryHistory.Description), this.provider.ProvideDbParameter("@IsDeleted", false));
    }

    /// <summary>
    /// Runs one INSERT per entry through Insert, so null entries are skipped one by one.
    /// </summary>
    public void InsertMany(List<DiscoveryHistory> discoveryHistory)
    {
      this.InitValidator();
      if (discoveryHistory == null || discoveryHistory.Count == 0)
        return;
      discoveryHistory.ForEach(new Action<DiscoveryHistory>(this.Insert));
    }

    /// <summary>
    /// Soft delete: marks the row IsDeleted so the default listing hides it, while the row stays in
    /// the table.
    /// </summary>
    public void DeleteDiscoveryHistoryById(
      int id)
    {
      this.InitValidator();
      this.sqlHelper.ExecuteNonQuery(null, "UPDATE DiscoveryHistory SET  IsDeleted = @isDeleted WHERE Id = @id", this.provider.ProvideDbParameter("@id", id), this.provider.ProvideDbParameter("@isDeleted", true));
    }

    /// <summary>
    /// With permanently true the row is removed outright; otherwise this defers to the soft delete
    /// above.
    /// </summary>
    public void DeleteDiscoveryHistoryById(int id, bool permanently)
    {
      this.InitValidator();
      if (permanently)
        this.sqlHelper.ExecuteNonQuery(null, "DELETE from DiscoveryHistory WHERE Id = @id", this.provider.ProvideDbParameter("@id", id));
      else
        this.DeleteDiscoveryHistoryById(id);
    }

    /// <summary>
    /// Removes every row, soft-deleted or not.
    /// </summary>
    public void DeleteDiscoveryHistory()
    {
      this.InitValidator();
      this.sqlHelper.ExecuteNonQuery(null, "DELETE from DiscoveryHistory", null);
    }

    /// <summary>
    /// Maps ordinals 0 to 5 of a SELECT * row to Id, DiscoveryProfileId, Name, DateCreated,
    /// DiscoveryStatus and Description, so it depends on the table's column order. Name and
    /// Description are read with GetString, and a database null there gets no default.
    /// </summary>
    private DiscoveryHistory ReadHistory(DbDataReader reader)
    {
      DiscoveryHistory discoveryHistory = new DiscoveryHistory();
      discoveryHistory.Id = reader.GetInt32(0);
      discoveryHistory.DiscoveryProfileId = reader.GetGuid(1);
      discoveryHistory.Name = reader.GetString(2);
      discoveryHistory.DateCreated = reader.GetDateTime(3);
      discoveryHistory.DiscoveryStatus = reader.GetInt32(4);
      discoveryHistory.Description = reader.GetString(5);
      return discoveryHistory;
    }
  }
}
