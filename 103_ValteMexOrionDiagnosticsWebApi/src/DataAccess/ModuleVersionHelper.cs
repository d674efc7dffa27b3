/*
 * Turns a server's module details, stored as JSON text, into InstalledModuleInfo records and
 * decides readiness from the version of the module with the short name "Orion", compared
 * case-insensitively. Failures at either step are logged rather than thrown, so a missing module,
 * bad JSON or a bad version string all make IsDoWReady return false.
 */
using ValteMex.Administration.Contract.Logger;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using System;
using System.Linq;

namespace ValteMex.Orion.Diagnostics.WebApi.DataAccess
{
    public class ModuleVersionHelper : IModuleVersionHelper
    {
        private readonly ILogger log;

        public ModuleVersionHelper(Func<Type, ILogger> loggerFactory)
        {
            this.log = loggerFactory(GetType());
        }

        /// <summary>
        /// A parse failure is logged and a null result is replaced, so callers always get an array,
        /// possibly empty.
        /// </summary>
        public InstalledModuleInfo[] ParseModuleInfo(string moduleInfo)
        {
            InstalledModuleInfo[] installedModules = null;
            try
            {
                installedModules = (InstalledModuleInfo[])OrionSerializationHelper.FromJSON(moduleInfo, typeof(InstalledModuleInfo[]));
            }
            catch (Exception ex)
            {
                log.Error("Could not parse module info " + moduleInfo, ex);
            }

            return installedModules ?? new InstalledModuleInfo[0];
        }

        public bool IsDoWReady(InstalledModuleInfo[] installedModules)
        {
            var orion = GetOrionVersion(installedModules);
            if (orion == null) return false;
            // For example, "2019.4" is ready and "2018.4" is not; "2019.2.0" also passes, since a
            // stated build of 0 ranks above an absent build.
            return orion >= new Version(2019, 2);
        }

        private Version GetOrionVersion(InstalledModuleInfo[] installedModules)
        {
            var orion = installedModules.FirstOrDefault(mi => mi.ShortName.Equals("Orion", StringComparison.InvariantCultureIgnoreCase));
            try
            {
                // When no Orion module exists, orion is null and the Version constructor throws;
                // this is caught and logged, and null is returned.
                return new Version(orion?.Version);
            }
            catch (Exception)
            {
                log.ErrorFormat("Could not get Orion Platform version {0}", orion?.Version);
            }
            return null;
        }
    }
}
