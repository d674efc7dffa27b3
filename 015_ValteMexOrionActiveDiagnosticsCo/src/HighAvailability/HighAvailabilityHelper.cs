/*
 * Reads the RunType value under the 32-bit HKLM key SOFTWARE\ValteMex\HighAvailability and answers
 * high-availability role questions from it with case-insensitive comparisons. Each check reopens
 * the registry, so it reflects the value at the time of the call.
 */
using System;
using Microsoft.Win32;

namespace ValteMex.Orion.ActiveDiagnostics.Core.HighAvailability
{
    internal static class HighAvailabilityHelper
    {
        private static string GetRunTypeValue()
        {
            using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (RegistryKey subkey = hklm.OpenSubKey(@"SOFTWARE\ValteMex\HighAvailability"))
            {
                // A missing key and a missing value both become an empty string, which every check
                // below treats as no high availability and no standby role.
                if (subkey == null)
                {
                    return string.Empty;
                }

                object runType = subkey.GetValue("RunType");
                // Non-string values become text through Convert.ToString; for example, a DWORD 1
                // becomes "1", which IsHaInstalledOnMachine counts as installed.
                return runType == null ? string.Empty : Convert.ToString(runType);
            }
        }

        internal static bool IsHaInstalledOnMachine()
        {
            string runType = GetRunTypeValue();
            return !string.IsNullOrEmpty(runType) && !runType.Equals("NoHA", StringComparison.OrdinalIgnoreCase);
        }

        internal static bool IsMainPollerStandby()
        {
            string runType = GetRunTypeValue();
            return runType.Equals("MainPollerStandby", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True for either standby role, while IsMainPollerStandby accepts only
        /// "MainPollerStandby".
        /// </summary>
        internal static bool IsPollerStandby()
        {
            string runType = GetRunTypeValue();
            return runType.Equals("MainPollerStandby", StringComparison.OrdinalIgnoreCase) ||
                   runType.Equals("AdditionalPollerStandby", StringComparison.OrdinalIgnoreCase);
        }
    }
}
