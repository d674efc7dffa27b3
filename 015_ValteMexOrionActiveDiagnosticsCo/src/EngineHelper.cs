/*
 * Reads polling engine records from the SQL Engines table and answers questions about where the
 * code runs and what kind of server an engine is. Every list or single-engine lookup goes through
 * GetEngines, which filters by server type, by engine id or not at all, and always sorts by
 * EngineID. Primary and additional checks compare server type strings ignoring case. The
 * installation type comes from the Configuration value under the product's registry key in the
 * 32-bit view. ServerTypeDescription turns an engine's type into display text.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Engine.Helpers;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    using Strings = ValteMex.Orion.ActiveDiagnostics.Strings.Resources;
    using LocalizeMessageHelper = ValteMex.Orion.ActiveDiagnostics.Common.LocalizeMessageHelper;
    internal static class EngineHelper
    {
        #region Private 

        private static readonly Log Log = new Log();

        /// <summary>
        /// These values serve both as the SQL filter value in GetEngines and in the
        /// case-insensitive type checks below.
        /// </summary>
        private const string PrimaryServerType = "Primary";
        private const string AdditionalServerType = "Additional";
        private const string PollerInstallation = "POLLER";
        /// <summary>
        /// Opened under the 32-bit registry view in GetInstallationType.
        /// </summary>
        private const string ValteMexSubKey = @"SOFTWARE\ValteMex\Orion\Core";

        #endregion

        #region Public

        /// <summary>
        /// Returns a data from primary engine
        /// </summary>
        public static EngineInfo GetPrimaryEngine()
        {
            // Rows come back ordered by EngineID, so when there are several primary rows the
            // lowest id wins; null is returned when none exist.
            return GetEnginesByType(PrimaryServerType).FirstOrDefault();
        }

        /// <summary>
        /// Returns a data from all additional polling engines
        /// </summary>
        public static IEnumerable<EngineInfo> GetAdditionalEngines()
        {
            return GetEnginesByType(AdditionalServerType);
        }

        /// <summary>
        /// Returns a data from all non-primary engines
        /// </summary>
        public static IEnumerable<EngineInfo> GetNonPrimaryEngines()
        {
            // Filters in memory rather than in SQL. Every engine whose ServerType is not primary
            // is kept, including free pollers and unknown types.
            return GetAllEngines().Where(IsNotPrimaryEngine);
        }

        /// <summary>
        /// Returns a data from current engine
        /// </summary>
        public static EngineInfo GetCurrentEngine()
        {
            // If GetMyEngineId yields zero or less, GetEnginesById throws ArgumentException; an id
            // with no matching row gives null.
            return GetEnginesById(EngineDAL.GetMyEngineId());
        }

        /// <summary>
        /// Returns a data from all available engines
        /// </summary>
        public static IEnumerable<EngineInfo> GetAllEngines()
        {
            return GetEngines();
        }

        /// <summary>
        /// Returns a data from engines with specific ServerType
        /// </summary>
        /// <param name="serverType">Server type to look for</param>
        public static IEnumerable<EngineInfo> GetEnginesByType(string serverType)
        {
            // GetEngines reads null as no filter and would return every engine, so null and blank
            // types are rejected here.
            if (String.IsNullOrWhiteSpace(serverType))
                throw new ArgumentException(@"Invalid server type");

            return GetEngines(serverType);
        }

        /// <summary>
        /// Returns a data from engine with specific EngineID
        /// </summary>
        /// <param name="engineId">Engine ID to look for</param>
        public static EngineInfo GetEnginesById(int engineId)
        {
            if (engineId <= 0)
                throw new ArgumentException(@"Invalid EngineID");

            return GetEngines(null, engineId).FirstOrDefault();
        }

        /// <summary>
        /// Get engines from DB that matches specific serverType or have specific engine ID
        /// </summary>
        /// <param name="serverType">serverType to look for, if set to null returns all</param>
        /// <param name="engineId">engineId to look for, if set to null returns all</param>
        private static IEnumerable<EngineInfo> GetEngines(string serverType = null, int? engineId = null)
        {
            var engines = new List<EngineInfo>();
            using (SqlConnection con = DatabaseFunctions.CreateConnection())
            {
                string whereClause;
                // With neither filter given, all engines are selected. With both given, the server
                // type wins and engineId is ignored, which matches the parameter branch below.
                if (serverType == null && !engineId.HasValue)
                {
                    whereClause = string.Empty;
                }
                else
                {
                    whereClause = serverType != null ? " WHERE ServerType=@serverType" : "WHERE EngineID=@engineId";
                }

                // Only the fixed clause text is interpolated into the SQL; filter values are
                // passed as parameters.
                using (SqlCommand cmd = new SqlCommand($@"SELECT EngineID, ServerName, ServerType, IP, BusinessLayerPort, IsFree, WindowsVersion FROM Engines {whereClause} Order by EngineID", con))
                {
                    if (serverType != null)
                        cmd.Parameters.AddWithValue("@serverType", serverType);
                    else if (engineId.HasValue)
                        cmd.Parameters.AddWithValue("@engineId", engineId.Value);

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Ordinals 0 to 6 follow the SELECT column order, so editing that
                            // column list means editing these reads. The constructor takes
                            // WindowsVersion before IsFree, which differs from the query order.
                            int engId = DatabaseFunctions.GetInt32(reader, 0);
                            string srvName = DatabaseFunctions.GetString(reader, 1);
                            string srvType = DatabaseFunctions.GetString(reader, 2);
                            string ip = DatabaseFunctions.GetString(reader, 3);
                            int port = DatabaseFunctions.GetInt32(reader, 4);
                            bool isFree = DatabaseFunctions.GetBoolean(reader, 5);
                            string windows = DatabaseFunctions.GetString(reader, 6);
                            engines.Add(new EngineInfo(engId, srvName, srvType, ip, port, windows, isFree));
                        }
                    }
                }
            }
            return engines;
        }

        /// <summary>
        /// GetInstallationType throws when the key or value is missing, so this method passes that
        /// exception on instead of returning false.
        /// </summary>
        public static bool IsAdditionalPoller()
        {
            // looking for installation type in registry
            return string.Equals(GetInstallationType(), PollerInstallation,
                StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Compares ids from EngineDAL directly, without reading the Engines rows.
        /// </summary>
        public static bool IsRunningOnPrimary()
        {
            int currentEngineId = EngineDAL.GetMyEngineId();
            int primaryEngineId = EngineDAL.GetPrimaryEngineId();
            return currentEngineId == primaryEngineId;
        }

        public static string GetInstallationType()
        {
            using (Microsoft.Win32.RegistryKey hklmWithRootKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32))
            using (var orionSubKey = hklmWithRootKey.OpenSubKey(ValteMexSubKey))
            {
                if (orionSubKey != null)
                {
                    object obj = orionSubKey.GetValue("Configuration");
                    if (obj != null)
                    {
                        return obj.ToString();
                    }
                }

                // The same resource lookup is passed as current-culture text and also as a
                // delegate to LocalizeMessageHelper, which supplies the default-locale message for
                // the exception.
                var foo = new Func<string>(() => Strings.LIBCODE_PS0_93);
                throw new LocalizedApplicationException(foo.Invoke(), LocalizeMessageHelper.GetMessageInDefaultLocale(foo));
            }
        }

        public static bool IsPrimaryEngine(EngineInfo engine)
        {
            // A null engine is neither primary nor non-primary: both this check and
            // IsNotPrimaryEngine return false for it.
            return engine != null && IsPrimaryServerType(engine.ServerType);
        }

        public static bool IsNotPrimaryEngine(EngineInfo engine)
        {
            return engine != null && !IsPrimaryServerType(engine.ServerType);
        }

        public static bool IsPrimaryServerType(string serverType)
        {
            return string.Equals(serverType, PrimaryServerType, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsAdditionalServerType(string serverType)
        {
            return string.Equals(serverType, AdditionalServerType, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Extension method. The checks run in the order primary, additional, free poller, and any
        /// other type is returned unchanged, which may be null.
        /// </summary>
        public static string ServerTypeDescription(this EngineInfo engine)
        {
            if (engine == null) throw new ArgumentNullException(nameof(engine));

            if (engine.IsPrimaryServerType)
            {
                return Strings.ApAw_serverTypePrimary;
            }
            else if (engine.IsAditionalServerType)
            {
                return Strings.ApAw_serverTypeAdditional;
            }
            else if (engine.IsFreePollerServerType)
            {
                return Strings.ApAw_serverTypeFreePoller;
            }
            else
            {
                return engine.ServerType;
            }
        }
        #endregion
    }
}
