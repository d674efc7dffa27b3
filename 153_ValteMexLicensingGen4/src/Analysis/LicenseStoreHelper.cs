/*
 * Helpers for store diagnostics. One turns a byte array into readable text for logs. The other
 * builds the license formatter, data access layer, validator and license store one after another,
 * logging each step so a failing constructor can be pinpointed. Each step has its own try/catch,
 * so a failure is logged and the remaining steps still run.
 */
using System;
using System.Text;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Analysis
{
    internal static class LicenseStoreHelper
    {
        static readonly Log log = new Log();
        /// <summary>
        /// Writes each byte as a decimal number followed by a space; for example {1, 2, 255} gives
        /// "1 2 255". Null and empty input return marker text instead.
        /// </summary>
        public static string GetByteArrayString(byte[] bytes)
        {
            if (bytes == null)
            {
                return "<NULL>";
            }

            if (bytes.Length == 0)
            {
                return "<EMPTY>";
            }

            StringBuilder sb = new StringBuilder();
            foreach (var b in bytes)
            {
                sb.AppendFormat("{0} ", b);
            }

            // Drops the trailing space left after the last byte; the empty case returned earlier,
            // so there is always at least one byte and one trailing space to remove.
            return sb.Remove(sb.Length - 1, 1).ToString();
        }

        /// <summary>
        /// Runs the construction sequence only for its log output; the returned store is discarded.
        /// </summary>
        internal static void InitStoreDebug()
        {
            GetStoreDebug();
        }

        internal static LicenseStore GetStoreDebug()
        {
            ILicenseStoreDAL dal;
            LicenseStore store;
          

            // 1. License formatter
            try
            {
                log.Info("Creating formatter");
                // The formatter object is thrown away; only whether its constructor throws matters
                // here.
                new LicenseBinaryFormatter();
                log.Info("License formatter instance was created successfully");
            }
            catch   (Exception ex)
            {
                log.Error("Creating formatter", ex);
            }

            // 2. Data access layer
            try
            {
                log.Info("Creating data access layer");                
                dal = LicenseStoreDAL.NewTestInstance();
                log.Info("LicenseStoreDAL instance was created successfully");
            }
            catch   (Exception ex)
            {
                log.Error("Creating data access layer", ex);
                // A failed data access layer leaves dal null, and the store constructor below is
                // still called with it; if that throws, the method returns null.
                dal = null;
            }

            // 3. Validator
            try
            {
                log.Info("Creating validator");
                new LicenseValidator();
                log.Info("LicenseValidator instance was created successfully");
            }
            catch   (Exception ex)
            {
                log.Error("Creating validator", ex);
            }

            // 4. License store
            try
            {
                log.Info("Creating store instance");
                store = new LicenseStore(dal);
                log.Info("License store instance was created successfully");               
            }
            catch (Exception ex)
            {
                log.Error("Creating License Store", ex);
                store = null;
            }
            return store;
        }
    }
}
