/*
 * Detects a pending Windows restart by reading registry values under HKEY_LOCAL_MACHINE, reporting
 * a Warning with a resolution when one is found and a Success otherwise. IsPendingReboot first
 * looks for any of four named values whose mere presence counts, stopping at the first hit. Only
 * then does it look for a non-empty PendingFileRenameOperations multi-string. Both lookups go
 * through the TryGetValue helpers, which open the sub key, return false for a missing key or
 * value, and dispose the key. Any exception during the scan is logged, and the result becomes no
 * pending reboot.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

using Microsoft.Win32;

using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    [DiagnosticSuite(typeof(Resources), "PendingWindowsReboot")]
    public class PendingWindowsRebootCheckSuite : DiagnosticSuite
    {
        private static readonly Log Logger = new Log(typeof(PendingWindowsRebootCheckSuite));

        private const string ComponentBasedServicingKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Component Based Servicing";
        private const string ComponentBasedServicingKeyName = @"RebootPending";

        private const string AutoUpdateKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update";
        private const string AutoUpdateKeyName = @"RebootPending";

        private const string PendingFileRenameOperationsKeyPath = @"SYSTEM\CurrentControlSet\Control\Session Manager";
        private const string PendingFileRenameOperationsKeyValueMultiString = @"PendingFileRenameOperations";

        private static readonly string[] JoinDomainKeyValues = { "JoinDomain", "AvoidSpnSet" };
        private const string JoinDomainKeyPath = @"SYSTEM\CurrentControlSet\Services\Netlogon";

        /// <summary>
        /// Each pair is a sub key path and a value name; the Netlogon key appears twice, once for
        /// each of its two value names.
        /// </summary>
        private static readonly List<KeyValuePair<string, string>> KeysToCheck = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(ComponentBasedServicingKeyPath, ComponentBasedServicingKeyName),
                new KeyValuePair<string, string>(AutoUpdateKeyPath, AutoUpdateKeyName),
                new KeyValuePair<string, string>(JoinDomainKeyPath, JoinDomainKeyValues[0]),
                new KeyValuePair<string, string>(JoinDomainKeyPath, JoinDomainKeyValues[1])
            };

        [Diagnostic(typeof(Resources), "PendingWindowsReboot_TestName", Priority = 2, PreflightRole = PreflightSuiteRole.PrimaryTest, ExecutionOptions = SuiteExecutionScenarioOptions.Console | SuiteExecutionScenarioOptions.Server | SuiteExecutionScenarioOptions.UpgradeNPM)]
        [UsedImplicitly]
        public IDiagnosticResult CheckPendingWindowsReboot()
        {
            if (this.IsPendingReboot())
            {
                return this.WarningWithResolution(Resources.PendingWindowsReboot_WarningMessage, Resources.PendingWindowsReboot_Resolution);
            }

            return this.Success(Resources.PendingWindowsReboot_SuccessMessage);
        }

        /// <summary>
        /// Checks if process can connect to the Registry on local computer and get value for given registry sub key.
        /// </summary>
        private bool CheckRegistryValueForPendingReboot(string registryKeyPath, string registryKeyValue)
        {
            string returnValue;

            // Only presence decides: a value holding an empty string or a DWORD of 0 still counts
            // as a pending reboot, because only null fails the helper.
            return this.TryGetValueAsString(registryKeyPath, registryKeyValue, out returnValue);
        }

        /// <summary>
        /// Checks if process can connect to the Registry on local computer, get multi-value for given registry sub key, 
        /// checks if value have real data
        /// </summary>
        private bool CheckRegistryValuesForPendingReboot(string registryKeyPath, string registryKeyValue)
        {
            string[] returnValues;

            // Unlike the single-value check, a value that exists but holds no strings returns
            // false here.
            return this.TryGetValueAsMultiString(registryKeyPath, registryKeyValue, out returnValues) &&
                   returnValues != null && returnValues.Any();
        }

        private bool IsPendingReboot()
        {
            Logger.Debug("Checking pending reboot");

            try
            {
                // Any stops at the first value found, so the keys after it are not read.
                if (KeysToCheck.Any(k => CheckRegistryValueForPendingReboot(k.Key, k.Value)))
                {
                    return true;
                }

                // Reached only when none of the four values exist.
                if (CheckRegistryValuesForPendingReboot(PendingFileRenameOperationsKeyPath, PendingFileRenameOperationsKeyValueMultiString))
                {
                    return true;
                }
            }
            catch(Exception e)
            {
                // An exception in either phase skips all remaining checks and falls through to
                // false, so a registry error reads as no pending reboot.
                Logger.Error(e.Message);
            }

            return false;
        }

        private bool TryGetValueAsMultiString(string keyName, string value, out string[] returnValues)
        {
            // Starting with an empty array assigns the out parameter on every path, including a
            // missing key.
            returnValues = new string[0];

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName))
            {
                if (key != null)
                {
                    // A missing value gives null and so false. The cast needs multi-string data: a
                    // value of another type throws InvalidCastException, which IsPendingReboot
                    // catches, logs and treats as no reboot.
                    returnValues = (string[])key.GetValue(value);
                }

                return key != null && returnValues != null;
            }
        }

        private bool TryGetValueAsString(string keyName, string value, out string returnValue)
        {
            // The out value stays empty when the key is missing, but the method then returns
            // false, so callers must go by the return value.
            returnValue = string.Empty;

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName))
            {
                if (key != null)
                {
                    // A value of any stored type counts as present; non-string data is returned
                    // in its text form.
                    object rawValue = key.GetValue(value);
                    returnValue = rawValue == null ? null : (rawValue as string ?? rawValue.ToString());
                }

                // GetValue yields null for a missing value, which makes this false even though the
                // key exists.
                return key != null && returnValue != null;
            }
        }
    }
}
