/*
 * Looks up polling engines in the Engines database table and answers questions about the local
 * installation. Every engine query goes through GetEngines, which opens its own connection, picks
 * a WHERE clause from its arguments and reads all matching rows ordered by EngineID into a list of
 * EngineInfo. The public wrappers add argument checks, take the first row or filter in memory.
 * Other helpers compare server-type strings case-insensitively, ask EngineDAL or the install
 * configuration about the current machine, and map an engine to a localized type label.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed")]
    public static class EngineHelper
    {
        public static EngineInfo GetPrimaryEngine()
        {
            // Rows are ordered by EngineID, so with several Primary rows the lowest id is
            // returned; with none the result is null.
            return GetEnginesByType("Primary")
                .FirstOrDefault();
        }

        public static IEnumerable<EngineInfo> GetAdditionalEngines()
        {
            return GetEnginesByType("Additional");
        }

        public static IEnumerable<EngineInfo> GetNonPrimaryEngines()
        {
            // Loads every engine and filters in memory, so this includes any type other than
            // Primary, not only Additional.
            return GetAllEngines().Where(IsNotPrimaryEngine);
        }

        public static EngineInfo GetCurrentEngine()
        {
            // If GetMyEngineId returns zero or less, GetEnginesById throws ArgumentException.
            return GetEnginesById(EngineDAL.GetMyEngineId());
        }

        public static IEnumerable<EngineInfo> GetAllEngines()
        {
            return GetEngines(null, null);
        }

        public static IEnumerable<EngineInfo> GetEnginesByType(string serverType)
        {
            if (string.IsNullOrWhiteSpace(serverType))
            {
                throw new ArgumentException("Invalid server type");
            }

            return GetEngines(serverType, null);
        }

        public static EngineInfo GetEnginesById(int engineId)
        {
            if (engineId <= 0)
            {
                throw new ArgumentException("Invalid EngineID");
            }

            // An id with no row yields null rather than an exception.
            return GetEngines(null, engineId).FirstOrDefault();
        }

        private static IEnumerable<EngineInfo> GetEngines(string serverType, int? engineId)
        {
            List<EngineInfo> engines = new List<EngineInfo>();
            using (SqlConnection connection = DatabaseFunctions.CreateConnection())
            {
                // At most one filter is applied: when serverType is set, engineId is ignored, and
                // with neither the whole table is read.
                string condition = serverType == null && !engineId.HasValue
                    ? string.Empty
                    : serverType != null
                        ? " WHERE ServerType=@serverType"
                        : "WHERE EngineID=@engineId";
                // Only the clause text is inserted into the SQL; the filter values are bound as
                // parameters, and the column order here must match the ordinals read below.
                using (SqlCommand command = new SqlCommand($"SELECT EngineID, ServerName, ServerType, IP, BusinessLayerPort, IsFree, WindowsVersion FROM Engines {condition} Order by EngineID", connection))
                {
                    if (serverType != null)
                    {
                        command.Parameters.AddWithValue("@serverType", serverType);
                    }
                    else if (engineId.HasValue)
                    {
                        command.Parameters.AddWithValue("@engineId", engineId.Value);
                    }

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Ordinals 0 to 6 follow the SELECT list; EngineInfo takes osVersion
                            // before isFree, the reverse of their column order.
                            int id = DatabaseFunctions.GetInt32(reader, 0);
                            string name = DatabaseFunctions.GetString(reader, 1);
                            string type = DatabaseFunctions.GetString(reader, 2);
                            string ip = DatabaseFunctions.GetString(reader, 3);
                            int port = DatabaseFunctions.GetInt32(reader, 4);
                            bool isFree = DatabaseFunctions.GetBoolean(reader, 5);
                            string osVersion = DatabaseFunctions.GetString(reader, 6);
                            engines.Add(new EngineInfo(id, name, type, ip, port, osVersion, isFree));
                        }
                    }
                }
            }
            return engines;
        }

        public static bool IsAdditionalPoller()
        {
            OrionInstallConfigurationSettings sett = new OrionInstallConfigurationSettings();
            OrionInstallConfiguration mode = sett.GetCoreConfiguration();
            // Decided by the local install configuration, not by the Engines table.
            return mode == OrionInstallConfiguration.AdditionalPoller;
        }


        public static bool IsRunningOnPrimary()
        {
            // Compares the ids reported by EngineDAL instead of going through GetEngines.
            int engineId = EngineDAL.GetMyEngineId();
            int primaryEngineId = EngineDAL.GetPrimaryEngineId();
            return engineId == primaryEngineId;
        }

        public static bool IsPrimaryEngine(EngineInfo engine)
        {
            return engine != null && IsPrimaryServerType(engine.ServerType);
        }

        public static bool IsNotPrimaryEngine(EngineInfo engine)
        {
            // A null engine gives false here as well as in IsPrimaryEngine, so null counts as
            // neither primary nor non-primary.
            return engine != null && !IsPrimaryServerType(engine.ServerType);
        }

        public static bool IsPrimaryServerType(string serverType)
        {
            return string.Equals(serverType, "Primary", StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsAdditionalServerType(string serverType)
        {
            return string.Equals(serverType, "Additional", StringComparison.InvariantCultureIgnoreCase);
        }

        public static string ServerTypeDescription(this EngineInfo engine)
        {
            if (engine == null)
            {
                throw new ArgumentNullException(nameof(engine));
            }
            // Checked in this order: an Additional row with IsFree set gets the free poller label,
            // and a type matching none of the three is returned as stored.
            if (engine.IsPrimaryServerType)
            {
                return Resources.ApAw_serverTypePrimary;
            }
            if (engine.IsAditionalServerType)
            {
                return Resources.ApAw_serverTypeAdditional;
            }
            if (engine.IsFreePollerServerType)
            {
                return Resources.ApAw_serverTypeFreePoller;
            }
            return engine.ServerType;
        }
    }
}
