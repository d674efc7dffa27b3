/*
 * Saves maps to a MapData table as XML text and rebuilds them from it, linking each row to a
 * MergingFilters row through MergingFilter_ID. StoreMapData sends a map whose ID is -1 to
 * AddMapData, which inserts it and reads back the new ID; any other ID updates that row.
 * LoadMapData and LoadAllMapData deserialize the XML, then set ID, MapPath and the merging filter
 * from the row and the connection. All statements run through a SqlHelper built on the same
 * connection provider.
 */
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization.Json;


namespace ValteMex.NTM.MapModel.DAL
{
    public class MapDataDAL
    {
        /// <summary>
        /// Supplies the parameters for every statement and the DataSourceName that loaded maps
        /// receive as MapPath.
        /// </summary>
        private readonly ConnectionProviderBase connectionProvider;
        private readonly SqlHelper sqlHelper;
        Log log = new Log();
        public MapDataDAL(ConnectionProviderBase connectionProvider)
        {
            this.connectionProvider = connectionProvider;
            this.sqlHelper = new SqlHelper(this.connectionProvider);
        }

        public void AddMapData(MapData mapData)
        {
            // The Guid is stored with the row only so that the SELECT at the end can find it and
            // read back the ID the database assigned; a null name is stored as an empty string and
            // a null merging filter as filter ID 1.
            Guid uniqueId = Guid.NewGuid();
            // insert new data
            int rowsModified = this.sqlHelper.ExecuteNonQuery(null,
                @"INSERT INTO MapData ([Name],[MapData],[DateModified],[MergingFilter_ID],[Unique_Id]) VALUES (@name, @mapData, @dateModified, @mergingFilter,@Unique_Id)",
                 this.connectionProvider.ProvideDbParameter(@"@name", DbType.String, mapData.Name ?? string.Empty),
                 this.connectionProvider.ProvideDbParameter(@"@mapData", DbType.String, mapData.ToXmlString()),
                 this.connectionProvider.ProvideDbParameter(@"@dateModified", DbType.DateTime, DateTime.Now),
                 this.connectionProvider.ProvideDbParameter(@"@mergingFilter", DbType.Int32, mapData.MergingFilter != null ? mapData.MergingFilter.Id : 1),
                 this.connectionProvider.ProvideDbParameter(@"@Unique_Id", DbType.Guid, uniqueId));
            
            // Zero affected rows means nothing was inserted, so the method throws before looking
            // up an ID that would not exist.
            if (rowsModified == 0)
                throw new Exception("Map data storing failed.");
            List<System.Data.Common.DbParameter> parameters = new List<System.Data.Common.DbParameter>(){
                 this.connectionProvider.ProvideDbParameter(@"@Unique_Id", DbType.Guid, uniqueId)};

            // Writes the assigned ID back into the caller's object, so a later StoreMapData call
            // on it updates this row instead of inserting again.
            mapData.ID = Convert.ToInt32(this.sqlHelper.ExecuteScalar(@"Select ID FROM MapData Where Unique_Id=@Unique_Id",parameters.ToList()));
        }

        public void StoreMapData(MapData mapData)
        {
            if(mapData == null)
            {
                log.Debug("StoreMapData mapData is null");
                return;
            }
            // -1 marks a map never saved; it is inserted there and receives its real ID.
            if (mapData.ID == -1)
            {
                log.DebugFormat("Before AddMapData {0}", mapData.ID);
                AddMapData(mapData);
                return;
            }

            log.DebugFormat("Before SerializationHelper.ToXmlString {0}", mapData.Name);
            // The insert path serializes separately with mapData.ToXmlString(), so a change to the
            // stored format has to be made on both paths.
            var mapString = SerializationHelper.ToXmlString(mapData);

            log.DebugFormat("After SerializationHelper.ToXmlString {0}", mapData.Name);

            // update existing data
            this.sqlHelper.ExecuteNonQuery(null,
                                           @"Update MapData Set Name = @name, MapData = @mapData, DateModified = datetime('now'), MergingFilter_ID = @mergingFilter
                                        WHERE ID = @id",
                 this.connectionProvider.ProvideDbParameter(@"@name", DbType.String, mapData.Name ?? string.Empty),
                 this.connectionProvider.ProvideDbParameter(@"@mapData", DbType.String, mapString),
                 this.connectionProvider.ProvideDbParameter(@"@mergingFilter", DbType.Int32, mapData.MergingFilter != null ? mapData.MergingFilter.Id : 1),
                 this.connectionProvider.ProvideDbParameter(@"@id", DbType.Int32, mapData.ID));

        }

        public MapData LoadMapData(int id)
        {
            // Reads one map by ID together with its filter; the LEFT JOIN keeps the map row even
            // when no filter row matches.
            var dataTable = this.sqlHelper.ExecuteDataTable(
                @"SELECT TMap.ID mapID, TMap.MapData MapData, TF.ID filterID, TF.Data filterData 
                         FROM MapData TMap LEFT JOIN MergingFilters TF ON TMap.MergingFilter_ID = TF.ID WHERE TMap.ID = @id",
                new List<System.Data.Common.DbParameter>
                    {
                        this.connectionProvider.ProvideDbParameter(@"@id", DbType.Int32, id)
                    });

            if (dataTable.Rows.Count == 0)
                return null;

            var dr = dataTable.Rows[0];

            var mapData = dr["MapData"].ToString().FromXmlString<MapData>();
            mapData.ID = int.Parse(dr["mapID"].ToString());
            // MapPath is not read from the stored XML but set to the data source of the connection
            // the map was loaded from.
            mapData.MapPath = connectionProvider.DataSourceName;
            mapData.MergingFilter = NtmSerializationHelper.GetResultsFromXml<MergingFilter>(dr["filterData"].ToString());
            mapData.MergingFilter.Id = int.Parse(dr["filterID"].ToString());

            return mapData;
        }

        /// <summary>
        /// Gets all data in list of MapData
        /// </summary>
        /// <param name="useLazyLoading">If true, the filter in each MapData will be loaded when used</param>
        /// <returns></returns>
        public List<MapData> LoadAllMapData(bool useLazyLoading = false)
        {
            // With lazy loading the join is skipped and MergingFilter_ID is read directly as
            // filterID, so only the filter's Id is known; only the non-lazy query orders rows by
            // mapID.
            string selectTemp = useLazyLoading ? "SELECT TMap.ID mapID, TMap.MapData MapData, TMap.MergingFilter_ID filterID FROM MapData TMap" :
                                            @"SELECT TMap.ID mapID, TMap.MapData MapData, TF.ID filterID, TF.Data filterData FROM MapData TMap 
                                                 LEFT JOIN MergingFilters TF ON TMap.MergingFilter_ID = TF.ID Order by mapID";

            var selectCommand = string.Format(selectTemp);

            var dataTable = this.sqlHelper.ExecuteDataTable(selectCommand);

            if (dataTable.Rows.Count == 0)
                return new List<MapData>();

            var listOfMapData = new List<MapData>();

            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                var dr = dataTable.Rows[i];

                // It is a precaution for handling corrupted data in the database when the database data exceed a certain size in some cases.
                MapData mapData;
                try
                {
                    mapData = dr["MapData"].ToString().FromXmlString<MapData>();
                }
                catch (Exception)
                {
                    // A row whose XML fails to deserialize becomes a blank MapData, so one bad row
                    // does not stop the load; the blank map still gets its ID, MapPath and filter
                    // below.
                    mapData = new MapData();
                }


                mapData.ID = int.Parse(dr["mapID"].ToString());
                mapData.MapPath = connectionProvider.DataSourceName;
                // In lazy mode MergingFilter is an empty object that carries only the Id set on
                // the next line; otherwise it is rebuilt from the joined filter XML.
                mapData.MergingFilter = useLazyLoading ? new MergingFilter() : NtmSerializationHelper.GetResultsFromXml<MergingFilter>(dr["filterData"].ToString());
                mapData.MergingFilter.Id = int.Parse(dr["filterID"].ToString());

                listOfMapData.Add(mapData);
            }

            return listOfMapData;
        }

        public void RemoveMapData(int id)
        {
            var sqlHelper = new SqlHelper(this.connectionProvider);

            sqlHelper.ExecuteNonQuery(null, @"DELETE FROM MapData WHERE ID = @Id",
                this.connectionProvider.ProvideDbParameter("Id", DbType.Int32, id));
        }

        public void RemoveAllButThese(IEnumerable<int> ids)
        {
            // The IDs are joined with commas into the statement text; for ids {3, 7} the command
            // becomes DELETE FROM MapData WHERE ID NOT IN (3,7), which removes every other map.
            string idsString = string.Join(",", ids);
            string commandText = string.Format( @"DELETE FROM MapData WHERE ID NOT IN ({0})", idsString);

            var sqlHelper = new SqlHelper(this.connectionProvider);

            sqlHelper.ExecuteNonQuery(null, commandText);
        }

        public string GenerateMapName(MapData map, List<string> existingMaps)
        {
            // Only unsaved maps (ID -1) get a generated name: the loop counts up from 1 and takes
            // the first "Map N" not in existingMaps, so with "Map 1" and "Map 2" taken it returns
            // "Map 3". The match is exact, so "map 1" does not block "Map 1".
            if (map.ID == -1)
            {
                int i = 1;
                string newMapName = string.Format("Map {0}", i);
                while (existingMaps.Contains(newMapName))
                {
                    i++;
                    newMapName = string.Format("Map {0}", i);
                }

                return newMapName;
            }

            return map.Name;
        }
    }
}
