/*
 * Reports whether an MSI package carries a named transform embedded inside it. It opens the
 * package database read-only and reads the names from its _Storages table, where embedded
 * sub-storages such as transforms are listed. The name match ignores case, and any error while
 * reading yields an empty list, which makes the answer false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Deployment.WindowsInstaller;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    using Database = Microsoft.Deployment.WindowsInstaller.Database;
    using ILogger = Contract.Logger.ILogger;

    internal class MsiHasEmbededTransformQuery : IMsiHasEmbededTransformQuery
    {
        private readonly ILogger log;

        public MsiHasEmbededTransformQuery(Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(loggerFactory, "loggerFactory");

            this.log = loggerFactory.Invoke(this.GetType());
        }

        public bool HasEmbededTransform(string installerPath, string transformName)
        {
            Require.NotNull(installerPath, "installerPath");
            Require.NotNull(transformName, "transformName");

            // The names are collected into a list so they can be both searched and logged. For
            // example, storages de-de.mst and fr-fr.mst match a request for DE-DE.MST.
            var tranformsList = this.GetEmbeddedTransforms(installerPath).ToList();
            bool containsTransform = tranformsList.Contains(transformName, StringComparer.OrdinalIgnoreCase);

            log.Debug("Embedded transforms: " + string.Join("; ", tranformsList));

            return containsTransform;
        }

        /// <summary>
        /// Returns all the embeded transform names in <paramref name="installerPath"/>. If no transforms are found or there was an error when querying them, it will return empty IEnumerable.
        /// </summary>
        /// <param name="installerPath">Path to the installer package</param>
        /// <returns>List of embeded transform names</returns>
        private IEnumerable<string> GetEmbeddedTransforms(string installerPath)
        {
            try
            {
                using (Database database = new Database(installerPath, DatabaseOpenMode.ReadOnly))
                {
                    return database.ExecuteQuery("SELECT `Name` FROM `_Storages`").Cast<string>();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller gets false and adds no
                // transform to the command line.
                this.log.Error("Error occured on attempt to read embedded transforms from file " + installerPath + ".", ex);
            }

            return Enumerable.Empty<string>();
        }
    }
}
