/*
 * Logs a Windows user on from network credentials and holds the resulting token handle until
 * Dispose closes it. The logon type depends on whether the credential domain is the machine's own
 * domain. A failed logon throws SecurityException with the Win32 error code. Impersonator consumes
 * the handle to impersonate.
 */
using System;
using System.DirectoryServices.ActiveDirectory;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Common.FlowStorage
{
	internal class ImpersonateToken : IDisposable
	{
		/// <summary>
		/// Zero means no open handle, and Dispose relies on this.
		/// </summary>
		IntPtr userToken = IntPtr.Zero;
		public ImpersonateToken(NetworkCredential creds)
		{
			Impersonate(creds);
		}

		private void Impersonate(NetworkCredential creds)
		{
			userToken = IntPtr.Zero;

			if (!UnsafeNativeMethods.LogonUser(
					creds.UserName,
					creds.Domain,
					creds.Password,
					GetAppropriateLogonType(creds.Domain),
					UnsafeNativeMethods.LogonProvider.LOGON32_PROVIDER_DEFAULT,
					out userToken))
			{
				throw new SecurityException(String.Format("Exception impersonating user {0} from domain {1}, error code: {2}", creds.UserName, creds.Domain, Marshal.GetLastWin32Error()));
			}
		}

		public IntPtr Handle
		{
			get { return userToken; }
		}

		/// <summary>
		/// A dotted domain is compared with the computer's directory domain, and a failed lookup
		/// falls back to new credentials. A plain name is compared with the current user's domain
		/// and the machine name. Only a match gives network cleartext, and a null Domain throws at
		/// Contains.
		/// </summary>
		private static UnsafeNativeMethods.LogonType GetAppropriateLogonType(string domain)
		{
			if (domain.Contains("."))
			{
				string computerDomain;
				try
				{
					computerDomain = Domain.GetComputerDomain().Name;
				}
				catch
				{
					return UnsafeNativeMethods.LogonType.LOGON32_LOGON_NEW_CREDENTIALS;
				}

				if (domain.Equals(computerDomain, StringComparison.InvariantCultureIgnoreCase))
					return UnsafeNativeMethods.LogonType.LOGON32_LOGON_NETWORK_CLEARTEXT;

				return UnsafeNativeMethods.LogonType.LOGON32_LOGON_NEW_CREDENTIALS;
			}

			if (domain.Equals(Environment.UserDomainName, StringComparison.InvariantCultureIgnoreCase) || domain.Equals(Environment.MachineName, StringComparison.InvariantCultureIgnoreCase))
				return UnsafeNativeMethods.LogonType.LOGON32_LOGON_NETWORK_CLEARTEXT;

			return UnsafeNativeMethods.LogonType.LOGON32_LOGON_NEW_CREDENTIALS;
		}

		/// <summary>
		/// Resets the handle to zero after closing it, so a second Dispose does nothing.
		/// </summary>
		public void Dispose()
		{
			if (userToken != IntPtr.Zero)
			{
				UnsafeNativeMethods.CloseHandle(userToken);
				userToken = IntPtr.Zero;
			}
		}
	}
}
