/*
 * Pre-install diagnostic that decides whether a WPM (or SEUM) 2.2.2 target needs .NET 3.5 that is
 * missing. NetFrameworkVersion finds the target module in the execution context and reads the
 * installed WPM version from the registry, trying the 32-bit view before the 64-bit one. When an
 * installed 2.2.1 build is found, it scans the .NET Framework setup keys for a v3.5 entry. It
 * returns Failure only when that entry is absent or not marked installed, or when an exception is
 * thrown; every other path, including a missing context or module, returns Success.
 */
using Microsoft.Win32;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Logging;
using System;
using System.Linq;
using System.IO;

[assembly: ValteMex.Orion.ActiveDiagnostics.Common.DiagnosticPlugin("WPM")]

namespace ValteMex.Orion.ActiveDiagnostics.WPM
{
    /// <summary>
    /// Diagnostic suite with tests for WPM.
    /// </summary>
    [DiagnosticSuite(typeof(Resources), "WpmSuite_Name")]
    public class WpmSuite : DiagnosticSuite
    {
        private static readonly Log log = new Log();
        
        public WpmSuite()
        {}

        /// <summary>
        /// Registered as a definitions preflight test that runs only in the install scenario.
        /// </summary>
        [Diagnostic(typeof(Resources), "WpmSuite_NETFramework", PreflightRole = PreflightSuiteRole.DefinitionsTest,
            ExecutionOptions = SuiteExecutionScenarioOptions.Install)]
        public IDiagnosticResult NetFrameworkVersion(ISuiteExecutionContext context)
        {
            try
            {
                // A null context or null module list skips every check and falls through to
                // Success.
                if (context?.TargetModuleInfo != null)
                {
                    // The first module named WPM or SEUM, compared case-insensitively, is the one
                    // checked.
                    var wpmModuleInfo = context.TargetModuleInfo.FirstOrDefault(m =>
                        m.ModuleName.Equals("WPM", StringComparison.InvariantCultureIgnoreCase) ||
                        m.ModuleName.Equals("SEUM", StringComparison.InvariantCultureIgnoreCase));
                    if (wpmModuleInfo != null)
                    {
                        log.Debug("Installing WPM version: " +
                                           wpmModuleInfo.Version);
                        // Only a 2.2.2 target is checked, whatever its revision; for example, a
                        // 2.3.0 target is logged and passes.
                        if (wpmModuleInfo.Version.Major == 2 && wpmModuleInfo.Version.Minor == 2 && wpmModuleInfo.Version.Build == 2) //2.2.2 => required .NET 3.5
                        {
                            Version installedWpmVersion = GetWpmInstalledVersion();
                            if (installedWpmVersion != null)
                            {
                                log.Debug("Installed WPM version: " + installedWpmVersion);
                                if (installedWpmVersion.Major == 2 && installedWpmVersion.Minor == 2 &&
                                    (installedWpmVersion.Build == 1 ||
                                     installedWpmVersion.Revision == 1)) //2.2.1* => could have .NET 3.5
                                {
                                    bool net35installed = IsNet35Installed();
                                    log.Debug(string.Format("WPM: .NET 3.5 installed: " + net35installed));
                                    if (!net35installed)
                                    {
                                        // The failure carries a resolution text and a knowledge
                                        // base id for the user.
                                        var result = Failure(Resources.Wpm_NETFrameworkFail);
                                        result.Resolution = Resources.Wpm_NETFrameworkFail_Resolution;
                                        result.KnowledgeBaseId = "MT111384";
                                        return result;
                                    }
                                }
                            }
                            else
                            {
                                log.Debug("Installed WPM is not found");
                            }
                        }
                        else
                        {
                            log.DebugFormat("WPM skipping check: {0}.{1}.{2}", wpmModuleInfo.Version.Major,
                                wpmModuleInfo.Version.Minor, wpmModuleInfo.Version.Build);
                        }
                    }
                    else
                    {
                        log.Debug("Could not found WPM in target modules");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including registry access errors, becomes a failure, with the
                // exception message passed as a format argument to the same resource string.
                return Failure(string.Format(Resources.Wpm_NETFrameworkFail, ex.Message));
            }
            return Success();
        }

        private static Version GetWpmInstalledVersion()
        {
            // The 64-bit view is read only when the 32-bit view yields null, which happens when
            // the key is missing, the install folder is invalid, or the version is missing or
            // unparseable.
            return GetWpmInstalledVersion(RegistryView.Registry32) ?? GetWpmInstalledVersion(RegistryView.Registry64);
        }
        
        private static Version GetWpmInstalledVersion(RegistryView registryView)
        {
            const string wpmRegistryKeyPath = "SOFTWARE\\ValteMex\\Orion\\SEUM\\";
            Version result = null;

            // OpenSubKey returns null for a missing key; the null is passed on and handled by
            // GetRegistryStringValue, so no exception is raised.
            using (RegistryKey localMachinekey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
            using (RegistryKey wpmRootRegistryKey = localMachinekey.OpenSubKey(wpmRegistryKeyPath))
            {
                if (IsValidInstall(wpmRootRegistryKey))
                {
                    result = GetInstallVersion(wpmRootRegistryKey);
                }
                return result;
            }
        }

        private static bool IsValidInstall(RegistryKey ignitePiRoot)
        {
            string installDir = GetRegistryStringValue(ignitePiRoot, "InstallDir");
            // Needs a non-empty InstallDir whose folder exists on disk, so a registry entry
            // pointing to a deleted folder counts as no install.
            return !string.IsNullOrEmpty(installDir) && Directory.Exists(installDir);
        }

        private static Version GetInstallVersion(RegistryKey root)
        {
            Version version = null;
            string versionRegistryValue = GetRegistryStringValue(root, "Version");
            if (!string.IsNullOrEmpty(versionRegistryValue) &&
                !Version.TryParse(versionRegistryValue, out version))
            {
                version = null;
            }

            return version;
        }

        private static string GetRegistryStringValue(RegistryKey key, string name)
        {
            if (key == null)
            {
                return null;
            }

            // Values that are not strings, such as DWORDs, turn into null through the as cast.
            return key.GetValue(name) as string;
        }


        private static Boolean IsNet35Installed()
        {
            Boolean rMet35 = false;
            using (var localMachineKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, ""))
            using (var NFWKey = localMachineKey.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\"))
            {
                if (NFWKey != null)
                {
                    log.Debug("WPM Ndp key: " + NFWKey);
                    // Subkeys are scanned in the order the registry returns them.
                    foreach (String vName in NFWKey.GetSubKeyNames())
                    {
                        // The first v3.5 subkey that opens decides the result, and the loop then
                        // stops.
                        if (vName.StartsWith("v3.5"))
                        {
                            log.Debug("WPM Ndp version key: " + vName);
                            RegistryKey vKey = NFWKey.OpenSubKey(vName);
                            if (vKey != null)
                            {
                                // A DWORD Install value of 1 converts to the string "1"; a missing
                                // value defaults to an empty string and counts as not installed.
                                String sInst = vKey.GetValue("Install", "").ToString();
                                log.Debug("WPM .NET install: " + sInst);
                                rMet35 = (sInst == "1");
                                break;
                            }
                        }
                    }
                }
            }
            return rMet35;
        }
    }
}
