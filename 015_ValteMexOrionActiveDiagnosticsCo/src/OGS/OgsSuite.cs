/*
 * Fails when an OGS installation is found and passes when none is, so finding the product is the
 * problem case. Detection reads the Version value under SOFTWARE\ValteMex\Orion\OGS in the 32-bit
 * view of HKEY_LOCAL_MACHINE, and any non-empty value counts as installed. The failure carries a
 * resolution and knowledge base id MT36098.
 */
using Microsoft.Win32;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;

namespace ValteMex.Orion.ActiveDiagnostics.Core.OGS
{
    [DiagnosticSuite(typeof(Resources), "Ogs_SuiteName")]
    public class OgsSuite : DiagnosticSuite
    {
        [Diagnostic(typeof(Resources), "Ogs_VerifyOgsInstallation", KnowledgeBaseId = "MT36098", Priority = 1,
            ExecutionOptions = SuiteExecutionScenarioOptions.Primary, PreflightRole = PreflightSuiteRole.Secondary)]
        public IDiagnosticResult VerifyOgsInstallation()
        {
            if (IsOgsInstalled())
            {
                var result = Failure(Resources.Ogs_Installed);
                result.Resolution = Resources.Ogs_Installed_Resolution;
                result.KnowledgeBaseId = "MT36098";
                return result;
            }

            return Success(Resources.Ogs_NotInstalled);
        }

        private static bool IsOgsInstalled()
        {
            // Only the 32-bit registry view is looked at; a key that exists only in the 64-bit
            // view is not seen.
            var version = GetOgsVersion(RegistryView.Registry32);
            // A Version value that is present but empty is treated the same as no installation.
            return !string.IsNullOrEmpty(version);
        }

        private static string GetOgsVersion(RegistryView registryView)
        {
            using (var localMachineBase = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
            using (var ogsKey = localMachineBase.OpenSubKey(@"SOFTWARE\ValteMex\Orion\OGS"))
            {
                // A missing key or a missing Version value both give null, which IsOgsInstalled
                // reads as not installed.
                if (ogsKey != null)
                {
                    var versionKeyValue = ogsKey.GetValue("Version");
                    if (versionKeyValue != null)
                    {
                        return versionKeyValue.ToString();
                    }
                }

                return null;
            }
        }
    }
}
