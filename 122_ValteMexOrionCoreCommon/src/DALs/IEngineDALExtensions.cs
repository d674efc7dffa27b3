using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs
{
    /// <summary>
    /// Adding method overload with optional arguments because an optional value argument in a default method is not currently supported.
    /// </summary>
    public static class IEngineDALExtensions
    {
        /// <summary>
        /// Creates or updates engine depending on whether it exists or not.
        /// </summary>
        /// <param name="serverName">The server name of engine.</param>
        /// <param name="ipAddress">The IP Address of the engine.</param>
        /// <returns>The id of the polling engine.</returns>
        public static int CreateUpdateEngine(this IEngineDAL engineDAL, string serverName, string ipAddress)
        {
            return engineDAL.CreateUpdateEngine(serverName, ipAddress);
        }
        
        /// <summary>
        /// Updates engine details.
        /// </summary>
        /// <param name="values">Can be null if not other parameters are set - repolling etc.</param>
        public static int UpdateEngineInfo(this IEngineDAL engineDAL, int engineID, Dictionary<string, object> values)
        {
            return engineDAL.UpdateEngineInfo(engineID, values, false, false);
        }
    }
}
