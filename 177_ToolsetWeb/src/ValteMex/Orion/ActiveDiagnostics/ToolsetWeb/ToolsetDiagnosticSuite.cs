/*
 * Runs two host checks: whether WCF HTTP activation is enabled, and whether .NET Framework 3.5 is
 * present when the installed Toolset version needs it. The WCF check runs dism through cmd and,
 * when the feature is off, uses the OS version string to turn the result into a warning on Server
 * 2003 builds. The framework check reads the Toolset install version from the registry, trying the
 * 32-bit view and then the 64-bit view. Only for certain 11.0 versions does it look for a v3.5
 * entry under the NDP registry key. The helpers are static apart from the process runner and keep
 * no state between calls; results come from the inherited Success, Warning and Failure helpers.
 */
using Microsoft.Win32;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using System;
using System.Diagnostics;
using System.IO;

[assembly: ValteMex.Orion.ActiveDiagnostics.Common.DiagnosticPlugin("ToolsetWeb")]

namespace ValteMex.Orion.ActiveDiagnostics.ToolsetWeb
{
    [DiagnosticSuite(typeof(ValteMex.Orion.ActiveDiagnostics.Strings.Resources), "Toolset_SuiteName")]
    public class ToolsetDiagnosticSuite : DiagnosticSuite
    {
        [Diagnostic(typeof(Resources), "Toolset_WCFHttpActivation", ExecutionOptions = SuiteExecutionScenarioOptions.Scheduled | SuiteExecutionScenarioOptions.Demand, PreflightRole = PreflightSuiteRole.WPM_VerifyWcfActivation)]
        public IDiagnosticResult VerifyWCFActivated()
        {
            // Checked first, so an enabled feature succeeds on any OS without looking up the OS
            // type.
            if (IsWCFHTTPActivated()) {
                return Success(Resources.EtsWcfHttpActivation_installedMessage);
            }

            OperatingSystemType currentOS = GetOperatingSystemType(Environment.OSVersion.ToString());
            // Only builds matching 5.2.3790 downgrade to a warning; every other OS, including
            // Unknown, falls through to a failure with a resolution.
            if ((currentOS == OperatingSystemType.Windows200332Bit) || (currentOS == OperatingSystemType.Windows200364Bit)) {
                return Warning(Resources.EtsWcfHttpActivation_notRequiredMessage);
            }

            DiagnosticResult result = Failure(Resources.EtsWcfHttpActivation_notInstalledMessage);
            result.Resolution = Resources.EtsWcfHttpActivation_notInstalledResolution;
            return result;
        }

        [Diagnostic(typeof(Resources), "EtsSuite_NETFramework", KnowledgeBaseId = "MT129901",
           ExecutionOptions = SuiteExecutionScenarioOptions.Scheduled | SuiteExecutionScenarioOptions.Demand,
           PreflightRole = PreflightSuiteRole.WPM_VerifyNetFx35,
           EngineOptions = SuiteExecutionEngineOptions.Latin1 | SuiteExecutionEngineOptions.KeyValue | SuiteExecutionEngineOptions.XmlFile)]
        public IDiagnosticResult NetFrameworkVersion(ISuiteExecutionContext context)
        {
            try {
                //if ETS is installed and version mismatch - check dot net framework requirements
                Version etsVersion = GetEtsInstalledVersion();
                if (etsVersion != null && etsVersion.Major == 11 && etsVersion.Minor == 0 &&
                    (etsVersion.Revision < 7 || (etsVersion.Revision == 7 && etsVersion.Build == 1300))) {
                    if (!IsNet35Installed()) {
                        DiagnosticResult result = Failure(Resources.Wpm_NETFrameworkFail);
                        result.Resolution = Resources.Wpm_NETFrameworkFail_Resolution;
                        result.KnowledgeBaseId = "MT129901";
                        return result;
                    }
                }
            }
            catch (Exception ex) {
                // Any exception from registry access becomes a failure, with the exception message
                // formatted into the framework failure text.
                return Failure(String.Format(Resources.Wpm_NETFrameworkFail, ex.Message));
            }

            // Reached when there is no install, the version is outside the checked range, or 3.5
            // is present.
            return Success();
        }

        private static Version GetEtsInstalledVersion()
        {
            // Returns null only when neither registry view yields a valid install with a parseable
            // version.
            return GetEtsInstalledVersion(RegistryView.Registry32) ?? GetEtsInstalledVersion(RegistryView.Registry64);
        }

        private static Version GetEtsInstalledVersion(RegistryView registryView)
        {
            Version result = null;
            using (RegistryKey localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView)) {
                // OpenSubKey returns null when the key is absent; IsValidInstall then reports
                // false because the value lookup tolerates a null key.
                using (RegistryKey root = localMachine.OpenSubKey("SOFTWARE\\ValteMex\\Orion\\Toolset\\")) {
                    if (IsValidInstall(root))
                        result = GetInstallVersion(root);
                }
            }

            return result;
        }

        private static bool IsValidInstall(RegistryKey ignitePiRoot)
        {
            string installDir = GetRegistryStringValue(ignitePiRoot, "InstallDir");
            // The install counts only if InstallDir names a directory that still exists on disk,
            // so leftover registry entries are ignored.
            if (String.IsNullOrEmpty(installDir) || !Directory.Exists(installDir))
                return false;
            return true;
        }

        private static Version GetInstallVersion(RegistryKey root)
        {
            Version result = null;
            string versionString = GetRegistryStringValue(root, "Version");
            // A missing, empty or unparseable Version value leaves the result null.
            if (!String.IsNullOrEmpty(versionString) && !Version.TryParse(versionString, out result)) {
                result = null;
            }

            return result;
        }

        private static string GetRegistryStringValue(RegistryKey key, string name)
        {
            if (key == null)
                return null;

            // The "as" cast yields null for a missing value and for non-string types such as
            // DWORD.
            return key.GetValue(name) as string;
        }

        private static bool IsNet35Installed()
        {
            bool result = false;
            var rootRegistryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, "");
            using (RegistryKey root = rootRegistryKey.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\")) {
                if (root != null) {
                    var subkeyNames = root.GetSubKeyNames();
                    foreach (var subkeyName in subkeyNames) {
                        // Only the first v3.5-prefixed subkey that opens is examined; its Install
                        // value must be "1", and a missing value defaults to "" and gives false.
                        if (subkeyName.StartsWith("v3.5")) {
                            var subkey = root.OpenSubKey(subkeyName);
                            if (subkey != null) {
                                result = subkey.GetValue("Install", "").ToString() == "1";
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        private bool IsWCFHTTPActivated()
        {
            // Output from find is non-empty only when the enabled state line is present. The
            // Sysnative path reaches the 64-bit dism from a 32-bit process, and the plain dism
            // call covers the other case. The later calls run only while no match has been found,
            // trying the older feature name and then the 4.5 name.
            bool result = (ExecuteCmd("%windir%\\Sysnative\\dism /online /get-featureinfo /featurename:WCF-HTTP-Activation | find /I \"State : Enabled\"").Length > 0);
            if (!result)
                result = (ExecuteCmd("dism /online /get-featureinfo /featurename:WCF-HTTP-Activation | find /I \"State : Enabled\"").Length > 0);

            if (!result)
                result = (ExecuteCmd("%windir%\\Sysnative\\dism /online /get-featureinfo /featurename:WCF-HTTP-Activation45 | find /I \"State : Enabled\"").Length > 0);

            if (!result)
                result = (ExecuteCmd("dism /online /get-featureinfo /featurename:WCF-HTTP-Activation45 | find /I \"State : Enabled\"").Length > 0);

            return result;
        }

        private string ExecuteCmd(String strCmd)
        {
            Process process = new Process();
            // Configure the process using the StartInfo properties.
            process.StartInfo = new ProcessStartInfo("cmd.exe", "/c " + strCmd);
            // Shell execute must be off for standard output to be redirected.
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.Start();
            process.WaitForExit();
            // Returns the whole captured output; an empty string means find matched nothing.
            string line = process.StandardOutput.ReadToEnd();
            process.Close();
            return line;
        }

        public static OperatingSystemType GetOperatingSystemType(string strOSVersion)
        {
            // Checks run in order on substrings of the OSVersion text. Build 5.2.3790 and NT 6.0
            // are split by process bitness of the OS, while 6.1.7600, 6.1.7601, 6.2 and 6.3 are
            // not. For example, "Microsoft Windows NT 6.1.7601 Service Pack 1" maps to Windows7,
            // and anything unmatched maps to Unknown.
            if (strOSVersion.Contains("5.2.3790") && !Environment.Is64BitOperatingSystem)
                return OperatingSystemType.Windows200332Bit;
            if (strOSVersion.Contains("5.2.3790") && Environment.Is64BitOperatingSystem)
                return OperatingSystemType.Windows200364Bit;
            if (strOSVersion.Contains("Microsoft Windows NT 6.0") && !Environment.Is64BitOperatingSystem)
                return OperatingSystemType.Windows200832Bit;
            if (strOSVersion.Contains("Microsoft Windows NT 6.0") && Environment.Is64BitOperatingSystem)
                return OperatingSystemType.Windows2000864Bit;
            if (strOSVersion.Contains("Microsoft Windows NT 6.1.7600"))
                return OperatingSystemType.Windows2008R2;
            if (strOSVersion.Contains("Microsoft Windows NT 6.1.7601"))
                return OperatingSystemType.Windows7;
            if (strOSVersion.Contains("Microsoft Windows NT 6.2"))
                return OperatingSystemType.Windows2012;
            if (strOSVersion.Contains("Microsoft Windows NT 6.3"))
                return OperatingSystemType.Windows8;

            return OperatingSystemType.Unknown;
        }
    }

    /// <summary>
    /// Values produced by GetOperatingSystemType; only the two Server 2003 values change the WCF
    /// result.
    /// </summary>
    public enum OperatingSystemType
    {
        Windows200332Bit,
        Windows200364Bit,
        Windows200832Bit,
        Windows2000864Bit,
        Windows2008R2,
        Windows2012,
        Windows7,
        Windows8,
        Unknown
    }
}
