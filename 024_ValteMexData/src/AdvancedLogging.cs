/*
 * Temporarily raises the root level of the log4net hierarchy to Verbose while at least one caller
 * wants detailed logging, and puts the earlier level back when the last caller is done. Calls must
 * be paired, one DisableLogging for each EnableLogging, because a shared counter under a lock
 * decides when the level is saved and restored.
 */
using log4net.Core;
using log4net.Repository.Hierarchy;
using System;

namespace ValteMex.Data
{
    /// <summary>
    /// Method to handle advanced swis logging to file in log4net log file.
    /// </summary>
    internal static class AdvancedLogging
    {
        private static object lockObj = new object();
        /// <summary>
        /// Number of EnableLogging calls not yet matched by DisableLogging; only the 0→1 and 1→0
        /// transitions touch the root level.
        /// </summary>
        private static int activeRequests = 0;
        private static Lazy<Hierarchy> repo = new Lazy<Hierarchy>(() => log4net.LogManager.GetRepository() as Hierarchy);
        /// <summary>
        /// Root level seen before the first request; it is reset to Off once restored, so it holds
        /// a real value only while logging is raised.
        /// </summary>
        private static Level originalLevel = Level.Off;
        private static readonly Level requestedLevel = Level.Verbose;

        public static void EnableLogging()
        {
            if (repo.Value == null)
            {
                return;
            }

            lock (lockObj)
            {
                if (++activeRequests == 1)
                {
                    originalLevel = repo.Value.Root.Level;
                    repo.Value.Root.Level = requestedLevel;
                }
            }
        }

        public static void DisableLogging()
        {
            lock (lockObj)
            {
                // The level is restored only if it is still Verbose; if something else changed the
                // root level in the meantime, that change is kept.
                if (--activeRequests == 0 && repo.Value.Root.Level == requestedLevel)
                {
                    repo.Value.Root.Level = originalLevel;
                    originalLevel = Level.Off;
                }
            }
        }

        public static bool IsEnabledGlobaly
        {
            get 
            {
                if (repo.Value == null)
                {
                    return true;
                }

                // log4net levels order by severity, so "<= Verbose" means at least as detailed as
                // Verbose.
                return originalLevel <= Level.Verbose || repo.Value.Root.Level <= requestedLevel;
            }
        }
    }
}
