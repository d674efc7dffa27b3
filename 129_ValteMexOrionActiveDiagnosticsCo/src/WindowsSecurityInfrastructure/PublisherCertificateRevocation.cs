using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using P = ValteMex.Orion.ActiveDiagnostics.Common.Constants.Parameters;

namespace ValteMex.Orion.ActiveDiagnostics.Common.WindowsSecurityInfrastructure
{
	/// <summary>
	/// Provides check of Publisher Certificate Revocation.
	/// NPM attempts to automatically update the root certificates, even in non-web applications, and is delayed by this check.
	/// The check is managed through one of the two possible registry values, depending on Windows version:
	/// HKCU\Software\Microsoft\Windows\CurrentVersion\WinTrust\Trust Providers\Software Publishing\State
	/// HKCU\Software\Microsoft\Windows\CurrentVersion\WinTrust\Trust Providers\Software Publishing\State
	/// For more information see:
	/// http://technet.microsoft.com/en-us/library/ee619763%28WS.10%29.aspx,
	/// http://support.citrix.com/article/CTX117803,
	/// http://technet.microsoft.com/cs-cz/library/cc782839%28v=ws.10%29.aspx.
	/// </summary>
	public class PublisherCertificateRevocation
	{
		/// <summary>
		/// Gets sub key names of given registry key. Then resolves whether Publisher Certificate Revocation State value has correct value.
		/// </summary>
		/// <returns>Returns collection of root names of registry items with misconfigured Publisher Certificate Revocation values.</returns>
		public static ICollection<string> GetMisconfiguredUsers()
		{
			// Returns one entry per misconfigured HKEY_USERS subkey. A subkey that cannot be
			// opened throws and ends the whole check.
			return Registry.Users
				.GetSubKeyNames()
				.Where(HasMisconfiguredPublisherCertificateRevocation)
				.ToList();
		}

		/// <summary>
		/// Checks Publisher Certificate Revocation for registry item specified by its root name and sub key.
		/// </summary>
		/// <param name="userRootName">Registry item key.</param>
		/// <returns>Returns value of Publisher Certificate Revocation State specified by its registry key name and provided sub key.</returns>
		internal static bool HasMisconfiguredPublisherCertificateRevocation(string userRootName)
		{
			using (var userRoot = Registry.Users.OpenSubKey(userRootName))
			{
				if (userRoot == null)
				{
					throw new ArgumentOutOfRangeException("userRootName", userRootName, "Could not open registry key for given value.");
				}
				return HasMisconfiguredPublisherCertificateRevocation(userRoot);
			}
		}

		/// <summary>
		/// Checks Publisher Certificate Revocation for registry item specified by its root name and sub key.
		/// </summary>
		/// <param name="userRoot">Registry item.</param>
		/// <returns>Returns value of Publisher Certificate Revocation State specified by its registry key name and provided sub key.</returns>
		internal static bool HasMisconfiguredPublisherCertificateRevocation(RegistryKey userRoot)
		{
			var result = false;
			using (var usedSubKey = userRoot.OpenSubKey(P.PublisherCertificateRevocation.Key))
			{
				// Users without the key are never reported.
				if (usedSubKey != null)
				{
					var stateValue = usedSubKey.GetValue(P.PublisherCertificateRevocation.Value);
					// A missing or non-DWORD State counts as misconfigured. So does any DWORD
					// other than 146432 or 65536.
					result = !(stateValue is int) || !IsCorrectRevocationValue((int) stateValue);
				}
			}
			return result;
		}

		private static bool IsCorrectRevocationValue(int stateValue)
		{
			// Either listed value passes; every other number fails.
			return stateValue == P.PublisherCertificateRevocation.UnsuggestedRevocationValue 
				|| stateValue == P.PublisherCertificateRevocation.CorrectRevocationValue;
		}
	}
}
