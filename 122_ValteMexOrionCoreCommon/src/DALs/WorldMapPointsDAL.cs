/*
 * Reads and writes geolocation points through connections from SwisConnectionProxyFactory, and
 * each public method opens and disposes its own connection. The three query methods catch and log
 * errors and return empty results, while UpdatePoints lets errors escape.
 * GetUpdatedStreetAddresses finds entity ids whose address text differs from their stored point,
 * and GetKnownLocation lists addresses that already have coordinates. UpdatePoints writes points
 * back, creating or updating each one by id. The last method reads a key from web settings and
 * falls back to a constant.
 */
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Swis;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValteMex.Orion.Core.Common.DALs
{
    /// <summary>
    /// Data access methods related to Orion WorldMap.
    /// </summary>
    public class WorldMapPointsDAL
    {
        private static readonly Log log = new Log();
        private const string mapQuestKey = "YOUR_MAPQUEST_API_KEY";
        private const int IDsPerQuery = 180;

        /// <summary>
        /// Returns entities registered as available for geolocation.
        /// </summary>
        /// <returns></returns>
        public static string[] GetEntitiesAvailableForGeolocation()
        {
            var entities = new List<string>();

            try
            {
                using (var proxyFactory = new SwisConnectionProxyFactory())
                using (var proxy = proxyFactory.CreateConnection())
                {
                    // Lists the source types of relationships that target the point entity,
                    // excluding the label type.
                    DataTable result = proxy.Query(@"SELECT r.SourceType 
	FROM Metadata.Relationship (nolock=true) r
    WHERE r.TargetType='Orion.WorldMap.Point' AND r.SourceType != 'Orion.WorldMap.PointLabel'");

                    if(result != null)
                    {
                        // Only the first column is read, and each value is turned into its string
                        // form.
                        entities.AddRange(result.Rows.Cast<DataRow>().Select(row => row[0].ToString()));
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.Error($"Error while getting available entities for geolocation.", ex);
            }

            // Errors are only logged, so an empty array can mean either no types or a failure.
            return entities.ToArray();
        }

        /// <summary>
        /// Returns dictionary with enitity's id and location from provided entity type and address field.
        /// Only entities with changed address are returned.
        /// </summary>
        public static Dictionary<string, string> GetUpdatedStreetAddresses(string entity, string streetAddressField)
        {
            var res = new Dictionary<string, string>();

            // The field name is placed straight into the query text, so it must consist of
            // dot-separated identifier parts. An invalid name gives an empty result.
            if (!IsPropertyPath(streetAddressField))
            {
                log.Error($"Invalid street address field '{streetAddressField}' for entity '{entity}'");
                return res;
            }

            try
            {
                using (var proxyFactory = new SwisConnectionProxyFactory())
                using (var proxy = proxyFactory.CreateConnection())
                {
                    // Stays empty unless the key lookup succeeds, because every failure path there
                    // returns before it is used.
                    string props = string.Empty;

                    try
                    {
                        // Looks up the entity's key property through metadata, with the entity
                        // name passed as a parameter.
                        DataTable props_result = proxy.Query($@"SELECT Name FROM Metadata.Property WHERE EntityName=@entity AND IsKey",
                            new Dictionary<string, object>() { { "entity", entity } });

                        // Without a key property there is no way to identify rows, so an empty
                        // result is returned. If several keys exist, only the first row returned
                        // is used.
                        if (props_result == null || props_result.Rows.Count == 0)
                        {
                            log.Error($"Unable to find id column for entity '{entity}'");
                            return res;
                        }

                        // this is semi dangerous, as we use this string directly in query
                        props = props_result.Rows[0][0].ToString();
                    }
                    catch (System.Exception ex)
                    {
                        log.Error($"Error while getting id column for entity '{entity}'", ex);
                        return res;
                    }

                    // Keeps rows whose point has AutoAdded true or missing, and whose first 255
                    // address characters differ from the point's StreetAddress, with null treated
                    // as empty. For example, address 'Main St 5' against a stored '' is returned,
                    // while against a stored 'Main St 5' it is not.
                    DataTable result = proxy.Query($@"SELECT e.{props}, SubString(e.{streetAddressField}, 1, 255) as Location  FROM {entity} (nolock=true) e 
WHERE (ISNULL(e.WorldMapPoint.AutoAdded, true)=true) AND (ISNULL(SubString(e.{streetAddressField}, 1, 255),'') <> ISNULL(e.WorldMapPoint.StreetAddress,''))");

                    if (result != null)
                    {
                        // A duplicate id makes Add throw. The outer catch logs it and returns the
                        // rows added so far.
                        foreach (DataRow row in result.Rows)
                        {
                            // *string conversion: index row by dataColumn or datacolumnName
                            res.Add(row[props].ToString(), row["Location"].ToString());
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.Error($"Error while getting updated street addresses.", ex);
            }

            return res;
        }

        private static bool IsPropertyPath(string value)
        {
            // Accepts text such as Node.Location or Custom_1 and rejects empty parts ('a..b',
            // 'a.'), spaces and other punctuation. char.IsLetterOrDigit also admits non-ASCII
            // letters.
            return !string.IsNullOrEmpty(value)
                && value.Split('.').All(part => part.Length > 0 && part.All(c => char.IsLetterOrDigit(c) || c == '_'));
        }

        private static string WorldMapPointUriFromParts(string instance, string instanceId)
        {
            // The entity name is quoted and the id is not. For example, (E, 12) gives
            // Instance="E",InstanceID=12.
            return $"swis://./Orion/Orion.WorldMap.Point/Instance=\"{instance}\",InstanceID={instanceId}";
        }

        /// <summary>
        /// Returns table with known street addresses. 
        /// </summary>
        /// <returns></returns>
        public static DataTable GetKnownLocation()
        {
            var res = new DataTable();

            try
            {
                using (var proxyFactory = new SwisConnectionProxyFactory())
                using (var proxy = proxyFactory.CreateConnection())
                {
                    // Lists auto-added points that have an address, with DISTINCT collapsing
                    // repeated address and coordinate rows. On error the empty table is returned.
                    res = proxy.Query(@"SELECT DISTINCT StreetAddress, Latitude, Longitude FROM Orion.WorldMap.Point (nolock = true) WHERE StreetAddress IS NOT NULL AND AutoAdded = 1");
                }
            }
            catch (System.Exception ex)
            {
                log.Error($"Error while getting known street addresses.", ex);
            }

            return res;
        }

        /// <summary>
        /// Updates points in Orion.WorldMap.Point.
        /// </summary>
        /// <param name="pointsToUpdate"> List of objects that contain information about the points Entity, Id, StreetAddress, Latitude, Longitude. </param>
        public static void UpdatePoints(List<WorldMapPointData> pointsToUpdate)
        {
            // Null or empty input returns before any connection opens.
            if (pointsToUpdate == null || !pointsToUpdate.Any())
            {
                return;
            }
            using (var proxyFactory = new SwisConnectionProxyFactory())
            using (var proxy = proxyFactory.CreateConnection())
            {
                List<Tuple<bool, WorldMapPointData>> foundInOtherEntities = new List<Tuple<bool, WorldMapPointData>>();
                IEnumerable<WorldMapPointData> pointsToUpdateIt = pointsToUpdate;
                // all of these points are "anchored" to the same entity and instance to simplify things. Point can only belong to only one entity.
                string entity = pointsToUpdate.FirstOrDefault().Entity;
                // The loop ends on the first empty batch. Every batch is looked up under the first
                // point's Entity as @instance, while the writes below use each point's own Entity.
                for (var skip = 0; ; skip += IDsPerQuery)
                {
                    WorldMapPointData[] pointGroupToUpdate = pointsToUpdateIt.Skip(skip).Take(IDsPerQuery).ToArray();
                    if (!pointGroupToUpdate.Any())
                    {
                        break;
                    }
                    var queryParameters = new Dictionary<string, object>() { { "instance", entity } };
                    var idParameterNames = new List<string>();
                    for (var index = 0; index < pointGroupToUpdate.Length; index++)
                    {
                        // A null id is sent as an empty string, so the IN list still gets a value.
                        // Such a point does not match and is treated as not found.
                        queryParameters["id" + index] = pointGroupToUpdate[index].Id ?? string.Empty;
                        idParameterNames.Add("@id" + index);
                    }
                    DataTable found_table = proxy.Query(@"Select point.InstanceId from Orion.WorldMap.Point (nolock=true) point 
WHERE point.Instance = @instance and point.InstanceID in (" + string.Join(",", idParameterNames) + ")"
                        , queryParameters);
                    // Each point is tagged true when its id came back, meaning a point already
                    // exists for it.
                    var found = found_table.Rows.Cast<DataRow>().Select(x => (string)x[0]).ToArray();
                    // for each element we determine whether it was found among the points.
                    foundInOtherEntities.AddRange(from pare in pointGroupToUpdate
                                                  select new Tuple<bool, WorldMapPointData>(found.Contains(pare.Id), pare));
                }

                // One dictionary is cleared and refilled for each call, so each Create or Update
                // sees only its own fields.
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                // transfer all points that were not found in other entities to the new ones
                foreach (Tuple<bool, WorldMapPointData> new_point in foundInOtherEntities.Where(x => !x.Item1))
                {
                    parameters.Clear();
                    parameters["Instance"] = new_point.Item2.Entity;
                    parameters["InstanceID"] = new_point.Item2.Id;
                    parameters["Latitude"] = new_point.Item2.Latitude;
                    parameters["Longitude"] = new_point.Item2.Longitude;
                    parameters["AutoAdded"] = true;
                    parameters["StreetAddress"] = new_point.Item2.StreetAddress;
                    // Points with no existing row are created with all fields and flagged as
                    // auto-added. All creates run before any update.
                    proxy.Create("Orion.WorldMap.Point", parameters);
                }
                // update the points in other entities
                foreach (Tuple<bool, WorldMapPointData> new_point in foundInOtherEntities.ToArray().Where(x => x.Item1))
                {
                    parameters.Clear();
                    parameters["Latitude"] = new_point.Item2.Latitude;
                    parameters["Longitude"] = new_point.Item2.Longitude;
                    parameters["AutoAdded"] = true;
                    parameters["StreetAddress"] = new_point.Item2.StreetAddress;
                    // Existing points are addressed by URI and get new coordinates, address and
                    // AutoAdded flag, while Instance and InstanceID stay as they are.
                    proxy.Update(WorldMapPointUriFromParts(new_point.Item2.Entity, new_point.Item2.Id), parameters);
                }
            }
        }

        /// <summary>
        /// Gets the map quest api key from web settings, if it is not present uses the hardcoded key instead.
        /// </summary>
        /// <returns></returns>
        public static string GetMapQuestKey()
        {
            // Falls back to the constant when the setting is absent or empty. A value of only
            // whitespace is returned as it is.
            if (!WebSettingsDAL.TryGet("MapQuestKey", out var result) || string.IsNullOrEmpty(result))
            {
                return mapQuestKey;
            }
            return result;
        }
    }
}
