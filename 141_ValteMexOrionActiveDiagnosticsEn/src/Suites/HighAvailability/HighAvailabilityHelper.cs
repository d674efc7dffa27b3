/*
 * Reports this machine's high-availability role from the RunType value under the HighAvailability
 * key in the 32-bit view of HKLM. Every public check rereads the registry through GetRunTypeValue
 * and compares the text case-insensitively.
 */
using Microsoft.Win32;
using System;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability
{
	internal static class HighAvailabilityHelper
	{
		private static string GetRunTypeValue()
		{
			using (RegistryKey key32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
			using (RegistryKey haKey = key32.OpenSubKey(@"SOFTWARE\ValteMex\HighAvailability"))
			{
				if (haKey == null)
				{
					// A missing key and a missing value both become an empty string, so
					// IsHaInstalledOnMachine, IsMainPollerStandby and IsPollerStandby all return
					// false in those cases.
					return string.Empty;
				}

				object runTypeObj = haKey.GetValue("RunType");
				return runTypeObj == null ? string.Empty : Convert.ToString(runTypeObj);
			}
		}

		internal static bool IsHaInstalledOnMachine()
		{
			string runType = GetRunTypeValue();
			// Because the match ignores case, "noha" also counts as not installed; any other
			// non-empty value counts as installed.
			return !string.IsNullOrEmpty(runType) && !runType.Equals("NoHA", StringComparison.OrdinalIgnoreCase);
		}

		internal static bool IsMainPollerStandby()
		{
			return GetRunTypeValue().Equals("MainPollerStandby", StringComparison.OrdinalIgnoreCase);
		}

		internal static bool IsPollerStandby()
		{
			string runType = GetRunTypeValue();
			// True for either standby role, main or additional.
			return runType.Equals("MainPollerStandby", StringComparison.OrdinalIgnoreCase) || 
				runType.Equals("AdditionalPollerStandby", StringComparison.OrdinalIgnoreCase);
		}
	}
}
