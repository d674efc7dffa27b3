/*
 * Supplies the list of modules installed on the local server by querying the information service
 * for each module's name and version. The lazily streamed query is forced into an array inside a
 * try block. Any connection, query or parsing failure is therefore logged at debug level and
 * becomes an empty result instead of an exception. ModuleInfo is the plain name-and-version record
 * that both this and the remote provider return.
 */
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    public class ModuleInfo
    {
        public string ModuleName { get; set; }

        public Version Version { get; set; }
    }

    internal class ModulesInfoProvider : IModulesInfoProvider
    {
        #region Fields

        private static readonly Log log = new Log();

        #endregion

        public IEnumerable<ModuleInfo> GetModulesInfo()
        {
            try
            {
                // ToArray forces the yield iterator to run here; without it the query would run
                // later in the caller, outside this try, and its errors would escape.
                return GetModulesInfoFromSwis().ToArray();
            }
            catch (Exception ex)
            {
                log.Debug("Error while getting list of modules from SWIS.", ex);
            }

            return Enumerable.Empty<ModuleInfo>();
        }

        private static IEnumerable<ModuleInfo> GetModulesInfoFromSwis()
        {
            const string moduleInfoQuery = "SELECT Name, Version FROM Orion.InstalledModule";
            using (var swis = InformationServiceConnectionProvider.CreateSystemConnectionV3())
            {
                using (var command = new InformationServiceCommand(moduleInfoQuery, swis))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // new Version throws on a null or malformed version string, which
                            // aborts the whole listing, not just this row.
                            yield return new ModuleInfo
                            {
                                ModuleName = reader[0] as string,
                                Version = new Version(reader[1] as string)
                            };
                        }
                    }
                }
            }
        }
    }
}
