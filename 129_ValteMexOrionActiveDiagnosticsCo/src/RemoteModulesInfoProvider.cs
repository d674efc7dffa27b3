/*
 * Lists the modules installed on a named remote server through the information service, querying
 * each module's name and version. The server given to the constructor is used for every call.
 * Failures in connecting, querying or parsing are logged as errors and produce an empty sequence.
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
    internal class RemoteModulesInfoProvider : IModulesInfoProvider
    {
        #region Fields

        private static readonly Log log = new Log();
        private readonly string remoteServer;

        #endregion

        public RemoteModulesInfoProvider(string ipAddress)
        {
            this.remoteServer = ipAddress;
        }

        public IEnumerable<ModuleInfo> GetModulesInfo()
        {
            try
            {
                // ToArray runs the lazy iterator inside the try, so its exceptions are caught and
                // its connection is closed before this method returns.
                return GetModulesInfoFromSwis(this.remoteServer).ToArray();
            }
            catch (Exception ex)
            {
                log.Error("Error while getting list of modules.", ex);
            }

            return Enumerable.Empty<ModuleInfo>();
        }

        private static IEnumerable<ModuleInfo> GetModulesInfoFromSwis(string remoteServer)
        {
            const string moduleInfoQuery = "SELECT Name, Version FROM Orion.InstalledModule";
            using (var swis = InformationServiceConnectionProvider.CreateSystemConnectionV3(remoteServer))
            {
                using (var command = new InformationServiceCommand(moduleInfoQuery, swis))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A null or unparsable version makes new Version throw, which discards
                            // every module read so far and yields an empty list.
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
