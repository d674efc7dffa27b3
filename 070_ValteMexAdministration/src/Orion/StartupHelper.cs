/*
 * Reports whether the database is usable at startup. It first calls the two connection-string
 * reset methods, then requires a non-blank connection string, treating any exception while reading
 * it as not ready. Finally it refreshes the engines and requires a positive local server id.
 */
using ValteMex.Logging;
using ValteMex.Data.SQL;
using ValteMex.Orion.Common;
using System;

namespace ValteMex.Administration.Orion
{
    internal class StartupHelper : IStartupHelper
    {
        private static Log log = new Log();
        private readonly IEngines engines;

        public StartupHelper(IEngines engines)
        {
            this.engines = engines;
        }

        public bool IsDbReady()
        {
            OrionConfiguration.ClearConnectionString();
            DatabaseFunctions.ResetConnectionString();

            try
            {
                if (string.IsNullOrWhiteSpace(OrionConfiguration.ConnectionString))
                {
                    log.Trace("Connection string is empty");
                    return false;
                }
            }
            catch (Exception ex)
            {
                log.Trace($"Cannot parse Connection String. Exception: {ex}");
                return false;
            }

            // With Engines, Refresh swallows its own errors and sets the id to 0, so a failed
            // lookup yields false here.
            engines.Refresh();
            return engines.LocalOrionServerId > 0;
        }
    }
}
