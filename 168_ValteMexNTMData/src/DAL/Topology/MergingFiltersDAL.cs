/*
 * Persists MergingFilter objects in the MergingFilters table, where each row keeps the filter's
 * Name, its whole XML serialization in Data, and a database-assigned ID. Save inserts a row and
 * then reads back the new ID. GetFilterByID deserializes the XML and takes Id from the row's ID
 * column. Update and Remove address rows by that ID.
 */
namespace ValteMex.NTM.Data.DAL.Topology
{
    using ValteMex.NTM.Common.Helpers;
    using ValteMex.NTM.Data.DAL.Topology.Contracts;
    using ValteMex.NTM.Data.Models;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;

    public class MergingFiltersDAL : DirectDatabaseAccessorBase, IMergingFilterDataAccessor
    {
        /// <summary>
        /// Returns null when no row has the given id; otherwise only the first returned row is
        /// used.
        /// </summary>
        public MergingFilter GetFilterByID(int id)
        {
            var dt = sqlHelper.ExecuteDataTable(@"SELECT ID, Data FROM MergingFilters WHERE ID = @id",
                new List<DbParameter>()
                {
                     provider.ProvideDbParameter("@id", DbType.Int32, id)
                });

            if (dt.Rows.Count == 0)
                return null;


            var filter = NtmSerializationHelper.GetResultsFromXml<MergingFilter>(dt.Rows[0]["Data"].ToString());
            // Save serializes the filter before its row has an ID, so the stored XML may not hold
            // the real one. The ID column is therefore used as the filter's Id.
            filter.Id = int.Parse(dt.Rows[0]["ID"].ToString());
            return filter;
        }

        public void Save(MergingFilter filter)
        {
            // A fresh GUID tags the new row so that its ID can be looked up right after the
            // insert. The INSERT call itself yields only a count of affected rows.
            var unique_Id = Guid.NewGuid();
            var result = sqlHelper.ExecuteNonQuery(null, @"INSERT INTO MergingFilters ([Name],[Data],[Unique_Id]) VALUES (@name, @Data,@Unique_Id);",
                    provider.ProvideDbParameter("@name", DbType.String, filter.Name),
                    provider.ProvideDbParameter("@Data", DbType.String, filter.ToXmlString()),
                    provider.ProvideDbParameter("@Unique_Id", DbType.Guid, unique_Id));

            // Zero affected rows means nothing was stored, so the method throws before trying to
            // look up an ID.
            if (result == 0)
                throw new Exception("Merging Filters storing failed.");

            var tempList = new List<DbParameter>()
            {
                provider.ProvideDbParameter("@Unique_Id", DbType.Guid, unique_Id)
            };
            // The ID found by the GUID is written into the caller's filter object. After Save,
            // that same instance can be passed to Update or Remove.
            filter.Id = Convert.ToInt32(sqlHelper.ExecuteScalar(@"Select ID FROM MergingFilters Where Unique_Id=@Unique_Id", tempList.ToList()));

        }

        public void Remove(int id)
        {
            sqlHelper.ExecuteNonQuery(null, @"DELETE FROM MergingFilters WHERE ID = @id",
                    provider.ProvideDbParameter("@id", DbType.Int32, id));
        }

        public void Update(MergingFilter filter)
        {
            // Replaces Name and the freshly serialized XML on the row whose ID equals filter.Id.
            // The returned row count is not checked, so an Id with no matching row changes nothing
            // and raises no error.
            sqlHelper.ExecuteNonQuery(null, @"Update MergingFilters Set Name = @name, Data = @Data WHERE ID = @id",
                provider.ProvideDbParameter("@name", DbType.String, filter.Name),
                provider.ProvideDbParameter("@Data", DbType.String, filter.ToXmlString()),
                provider.ProvideDbParameter("@id", DbType.Int32, filter.Id));
        }
    }
}
