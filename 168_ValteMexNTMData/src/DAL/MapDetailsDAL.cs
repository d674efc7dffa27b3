/*
 * Keeps a single MapDetails record. StoreMapDetails empties the table before inserting,
 * UpdateMapDetails rewrites whatever is stored, and GetMapDetails reads it back. A null Name is
 * written as an empty string by both writers.
 */
using System;
using System.Data.Common;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.Extensions;
using ValteMex.NTM.Data.Models;
using System.Data;

namespace ValteMex.NTM.Data.DAL
{
    public class MapDetailsDAL : DirectDatabaseAccessorBase, IMapDetailsDataAccessor
    {
        public MapDetails GetMapDetails()
        {
            InitValidator();
            // Reads only the first row. An empty table gives null.
            return sqlHelper.ExecuteReader(null, "Select * FROM MapDetails", reader =>
            {
                if (!reader.Read())
                    return null;
                return new MapDetails
                {
                    MapVersion = reader.GetString(0),
                    CreationTime = reader.GetDateTime(1),
                    Name = reader.GetFieldIfExists<string>(2)
                };
            });
        }

        public void StoreMapDetails(MapDetails mapDetails)
        {
            InitValidator();
            // A null argument throws before the table is touched.
            if (mapDetails == null)
            {
                throw new ArgumentException("mapDetails");
            }
            // Deleting every row first keeps the table at one row after the insert.
            sqlHelper.ExecuteNonQuery(null,
             @"DELETE FROM MapDetails", null);
            // An insert that reports zero affected rows throws, which leaves the table empty
            // because the delete has already run.
            if (sqlHelper.ExecuteNonQuery(null,
                @"INSERT INTO MapDetails ([MapVersion],[CreationTime],[Name]) VALUES (@MapVersion, @CreationTime, @Name)",
                provider.ProvideDbParameter("@MapVersion", DbType.String, mapDetails.MapVersion),
                provider.ProvideDbParameter("@CreationTime", DbType.DateTime, mapDetails.CreationTime),
                provider.ProvideDbParameter("@Name", DbType.String, mapDetails.Name ?? string.Empty)) == 0)
            {
                throw new Exception("Map details storing failed.");
            }
        }
        /// <summary>
        /// With no WHERE clause this rewrites every row. CreationTime is left unchanged. An empty
        /// table gives zero affected rows and throws, so StoreMapDetails has to have stored a
        /// record first.
        /// </summary>
        public void UpdateMapDetails(MapDetails mapDetails)
        {
            InitValidator();
            if (mapDetails == null)
            {
                throw new ArgumentException("mapDetails");
            }
            if (sqlHelper.ExecuteNonQuery(null,
                @"Update MapDetails Set  MapVersion = @MapVersion, Name = @Name",
                provider.ProvideDbParameter("@MapVersion", DbType.String, mapDetails.MapVersion),
                provider.ProvideDbParameter("@Name", DbType.String, mapDetails.Name ?? string.Empty)) == 0)
            {
                throw new Exception("Map details storing failed.");
            }
        }

        public void Clear()
        {
            InitValidator();
            sqlHelper.ExecuteNonQuery( "DELETE FROM MapDetails");
        }
    }
}
