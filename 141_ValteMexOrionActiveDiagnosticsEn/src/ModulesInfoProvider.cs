/*
 * Reports the name and version of each installed Orion module, trying three sources in turn. It
 * first queries the information service (SWIS) for Orion.Module rows. If that throws, it reads
 * each known module's version from the 32-bit view of HKEY_LOCAL_MACHINE. If that also throws, it
 * returns a single Core entry whose version comes from the registry settings, or a fixed default
 * when that setting is empty. The registry path leaves out modules whose version is missing or
 * unparsable instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Logging;
using Microsoft.Win32;
using Newtonsoft.Json;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ModuleInfo = ValteMex.Orion.ActiveDiagnostics.Common.ModuleInfo;
using ValteMex.InformationService.InformationServiceClient;

namespace ValteMex.Orion.ActiveDiagnostics.Engine
{
    /// <summary>
    /// Implementation of <see cref="IModulesInfoProvider"/>.
    /// Uses SWIS if possible and falls back to registry.
    /// </summary> 
    internal class ModulesInfoProvider : IModulesInfoProvider
    {
        private static readonly Log log = new Log();

        public IEnumerable<ModuleInfo> GetInstalledModulesInfo()
        {
            IEnumerable<ModuleInfo> installedModulesInfo = null;

            try
            {
                // ToArray forces the lazy query to run here, so connection or parse errors surface
                // inside this try and trigger the fallback rather than later in the caller.
                installedModulesInfo = GetModulesInfoFromSwis().ToArray();
            }
            catch (Exception ex)
            {
                log.Debug("Error while getting list of installed modules. Using fallback to direct registry access", ex);

                try
                {
                    installedModulesInfo = GetModulesInfoFromRegistry().ToArray();
                }
                catch (Exception)
                {
                    log.Warn("Error while getting list of installed modules. Using fallback to Core.", ex);

                    string coreVersion = RegistrySettings.GetModuleSetting("Core", "Version");

                    // An empty or missing Core setting falls back to a fixed version string, while
                    // a non-empty but malformed one makes the Version constructor throw out of
                    // this method.
                    coreVersion = string.IsNullOrEmpty(coreVersion) ? "2014.1.3.0" : coreVersion;

                    installedModulesInfo = new[]
                        {
                            new ModuleInfo
                                {
                                    ModuleName = "Core",
                                    Version = new Version(coreVersion)
                                }
                        };

                }


            }

            return installedModulesInfo;

        }

        private static IEnumerable<ModuleInfo> GetModulesInfoFromSwis()
        {
            const string swql = @"SELECT Name, Version FROM Orion.Module";

            using (var swis = InformationServiceConnectionProvider.CreateSystemConnectionV3())
            {
                using (var command = new InformationServiceCommand(swql, swis))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A null or non-numeric Version column makes the Version constructor
                            // throw, which aborts the whole enumeration and sends the caller to
                            // the registry fallback.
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

        private IEnumerable<ModuleInfo> GetModulesInfoFromRegistry()
        {
            List<ModuleInfo> moduleInfos = new List<ModuleInfo>();

            foreach (var module in KnownModules.ModuleSettings(KnownModules.ModuleFilter.All))
            {
                ModuleInfo moduleInfo;

                // Modules without a parsable registry version are left out, so the list can be
                // empty without any error being raised.
                if(GetModuleInfo(module, out moduleInfo))
                    moduleInfos.Add(moduleInfo);
            }

            return moduleInfos;
        }

        private bool GetModuleInfo(SettingInfo moduleSettings, out ModuleInfo moduleInfo)
        {
            moduleInfo = new ModuleInfo();
            var name = moduleSettings.DataProviderName;
            var registryRoot = moduleSettings.RegistryRoot;
            
            var versionString = GetModuleVersionFromRegistry(name, registryRoot);
      
            Version version;

            if (!Version.TryParse(versionString, out version))
                return false;

            moduleInfo.ModuleName = name;
            moduleInfo.Version = version;
            return true;
        }

        private static string GetModuleVersionFromRegistry(string moduleName, string registryRoot)
        {
            // Adds a trailing separator when it is missing, so root "Foo" and module "Core" give
            // Software\Foo\Core.
            if (!registryRoot.EndsWith(@"\"))
            {

                registryRoot += @"\";
            }

            const string registryKeyFormat = @"Software\{0}{1}";

            var registryPath = String.Format(registryKeyFormat, registryRoot, moduleName);

            // Opens the 32-bit registry view explicitly, so a 64-bit process reads the same keys
            // as a 32-bit one.
            using (var localMachineRegistry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {

                using (var moduleKey = localMachineRegistry.OpenSubKey(registryPath, false))
                {

                    // A missing key or Version value yields an empty string, which TryParse in
                    // GetModuleInfo rejects.
                    if (moduleKey == null)
                        return String.Empty;

                    return (string)moduleKey.GetValue("Version", String.Empty);
                }
            }
        }
    }

}
