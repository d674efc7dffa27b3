/*
 * Detects a local IgnitePI install under HKLM, reading the 32-bit registry view first and then the
 * 64-bit one, and compares its version with two fixed thresholds to report Failure, Warning or
 * Success before install or upgrade. The upgrade check also queries the database for a
 * DPA.ServerUrl web setting, which picks the resolution text and decides the warning case. The
 * registry helpers turn a missing key, a missing value or an unparseable value into null, so any
 * of these counts as not installed.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Data.SqlClient;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Data.SQL;

[assembly: ValteMex.Orion.ActiveDiagnostics.Common.DiagnosticPlugin("DPA")]


namespace ValteMex.Orion.ActiveDiagnostics.DPA
{
    [DiagnosticSuite(typeof(Resources), nameof(Resources.Dpa_SuiteName))]
    public class DpaSuite : DiagnosticSuite
    {
        /// <summary>
        /// Yields a row only when the setting exists with a non-null value; ExecuteScalar then
        /// returns 1, otherwise null.
        /// </summary>
        private const string Query = "SELECT 1 FROM WebSettings WHERE SettingName = 'DPA.ServerUrl' AND SettingValue IS NOT NULL";

        private static readonly Version DpaHuffyNoSpVersion = new Version("10.1.313.0");
        private static readonly Version DpaHuffySp1Version = new Version("10.1.317.0");

        [Diagnostic(typeof(Resources), nameof(Resources.Dpa_VerifyServerHostForUpgrade),
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck",
            EngineOptions = SuiteExecutionEngineOptions.RunAllOnWebServer,
            ExecutionOptions = SuiteExecutionScenarioOptions.RunViaAlWaysOn,
            PreflightRole = PreflightSuiteRole.UIInstallerPreRequisite)]
        public IDiagnosticResult VerifyServerHostForUpgrade()
        {
            Version dpaInstalledVersion = GetDpaInstalledVersion();

            if (dpaInstalledVersion != null) // DPA is installed locally
            {
                // Queried only once an install is found, before either version branch, because
                // both the Failure resolution and the Warning condition use it.
                bool isDpaIntegrationEstablished = IsDpaIntegrationEstablished();

                if (dpaInstalledVersion <= DpaHuffyNoSpVersion)
                {
                    DiagnosticResult result = Failure(Resources.Dpa_HuffyInstalled);
                    result.Resolution = isDpaIntegrationEstablished
                        ? Resources.Dpa_HuffyInstalledIntegration_Resolution
                        : Resources.Dpa_HuffyInstalled_Resolution;
                    result.KnowledgeBaseId = "MT55932";
                    return result;
                }

                // SP1 or later without integration falls through to Success.
                if (dpaInstalledVersion >= DpaHuffySp1Version && isDpaIntegrationEstablished)
                {
                    DiagnosticResult result = Warning(Resources.Dpa_HuffySpInstalledIntegration);
                    result.Resolution = Resources.Dpa_HuffySpInstalledIntegration_Resolution;
                    result.KnowledgeBaseId = "MT55932";
                    return result;
                }
            }

            // Also reached by installed versions that pass both checks, not only when nothing is
            // installed.
            return Success(Resources.Dpa_NotInstalledLocally);
        }

        [Diagnostic(typeof(Resources), nameof(Resources.Dpa_VerifyServerHost),
            ExecutionOptions = SuiteExecutionScenarioOptions.RunViaAlWaysOn,
            PreflightRole = PreflightSuiteRole.UIInstallerPreRequisite)]
        public IDiagnosticResult VerifyServerHost()
        {
            Version dpaInstalledVersion = GetDpaInstalledVersion();

            // Unlike the upgrade check, this never touches the database and has no Warning case.
            if (dpaInstalledVersion != null
                && dpaInstalledVersion <= DpaHuffyNoSpVersion)
            {
                DiagnosticResult result = Failure(Resources.Dpa_HuffyInstalled);
                result.Resolution = Resources.Dpa_HuffyInstalled_Resolution;
                result.KnowledgeBaseId = "MT55932";
                return result;
            }

            return Success(Resources.Dpa_NotInstalledLocally);
        }

        private static Version GetDpaInstalledVersion()
        {
            // The 64-bit view is read only when the 32-bit view yields no version.
            return GetDpaInstalledVersion(RegistryView.Registry32) ?? GetDpaInstalledVersion(RegistryView.Registry64);
        }

        private static bool IsDpaIntegrationEstablished()
        {
            using (var sqlConnection = DatabaseFunctions.CreateConnection())
            using (var command = new SqlCommand(Query, sqlConnection))
            {
                return command.ExecuteScalar() != null;
            }
        }

        private static Version GetDpaInstalledVersion(RegistryView registryView)
        {
            Version installedVersion = null;

            // OpenSubKey returns null when the key is absent; the using block accepts null and
            // GetRegistryStringValue handles a null key.
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
            using (var ignitePiRoot = baseKey.OpenSubKey(@"SOFTWARE\Quarira\IgnitePI"))
            {
                if (IsValidInstall(ignitePiRoot))
                {
                    installedVersion = GetInstallVersion(ignitePiRoot);
                }
            }

            return installedVersion;
        }

        private static bool IsValidInstall(RegistryKey ignitePiRoot)
        {
            string installDir = GetRegistryStringValue(ignitePiRoot, "InstallDir");
            // A registry entry whose directory no longer exists on disk is not counted as an
            // install.
            return !string.IsNullOrEmpty(installDir) && Directory.Exists(installDir);
        }

        private static Version GetInstallVersion(RegistryKey ignitePiRoot)
        {
            Version installedVersion = null;

            string storedVersionString = GetRegistryStringValue(ignitePiRoot, "Version");
            // TryParse already sets the out value to null on failure; an empty or missing string
            // leaves the initial null untouched.
            if (!string.IsNullOrEmpty(storedVersionString) // Not yet stored version
                && !Version.TryParse(storedVersionString, out installedVersion)) // With bad formatting
                installedVersion = null;

            return installedVersion;
        }

        private static string GetRegistryStringValue(RegistryKey key, string name)
        {
            if (key == null)
                return null;

            // A value of a non-string registry type, such as a DWORD, becomes null through the as
            // cast.
            return key.GetValue(name) as string;
        }
    }
}
