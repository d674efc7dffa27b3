using System;
using Microsoft.Win32;
using ValteMex.Logging;

namespace ValteMex.Common.Utility
{
	/// <summary>
	/// This class detects the local FIPSAlgorithmPolicy regkey to determine if FIPS is enabled on the system.
	/// </summary>
	public static class FIPSHelper
	{
		private static Log _log = new Log();

		/// <summary>
		/// Check local registry to determine if FIPS 140-2 compliant cryptography has been enabled on this machine.
		/// </summary>
		public static bool FIPSRestrictionEnabled
		{
			get
			{
				try
				{
					object regValue;
					// From major version 6 the policy is read from an "Enabled" value under a
					// FIPSAlgorithmPolicy subkey. Before that it is a value directly under Lsa. A
					// missing value defaults to 0, which means disabled.
					if (Environment.OSVersion.Version.Major >= 6) // Vista or higher...
					{
						regValue = RegistryHelperEx.GetValue(@"HKEY_LOCAL_MACHINE\System\CurrentControlSet\Control\Lsa\FIPSAlgorithmPolicy", "Enabled", 0, RegistryHelperEx.Options.None);
					}
					else
					{
						regValue = RegistryHelperEx.GetValue(@"HKEY_LOCAL_MACHINE\System\CurrentControlSet\Control\Lsa", "FIPSAlgorithmPolicy", 0, RegistryHelperEx.Options.None);
					}
					// Any non-zero value counts as enabled, for example 1 gives true and 0 gives
					// false.
					short shortValue = Convert.ToInt16(regValue);
					return Convert.ToBoolean(shortValue);
				}
				catch (Exception ex)
				{
					_log.Error("Detection of FIPS status failed", ex);
				}
				// Any failure is logged and reported as not enabled.
				return false;
			}
		}
	}
}
