namespace ValteMex.Orion.LogMgmt.Common.Storage
{
    using System;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.DirectoryServices.ActiveDirectory;
    using Microsoft.Win32.SafeHandles;

    /// <summary>
    /// Wrapper around Windows API used to encaptulate impersonation.
    /// </summary>
    class ImpersonateToken : IDisposable
    {
        /// <summary>
        /// Zero means no token is held; Dispose relies on this.
        /// </summary>
        private IntPtr userToken = IntPtr.Zero;

        /// <summary>
        /// Atttempt to impersonate using provided username and password.
        /// </summary>
        /// <param name="creds"></param>
        public ImpersonateToken(NetworkCredential creds)
        {
            Impersonate(creds);
        }

        void Impersonate(NetworkCredential creds)
        {
            IntPtr userToken;
            userToken = IntPtr.Zero;
            // Domain must not be null here, since GetAppropriateLogonType calls Contains on it.
            var ret = UnsafeNativeMethods.LogonUser(creds.UserName, creds.Domain, creds.Password,
                GetAppropriateLogonType(creds.Domain), UnsafeNativeMethods.LogonProvider.LOGON32_PROVIDER_DEFAULT, out userToken);
            // The error is read right after the failing call, before any other call can overwrite
            // it.
            if (!ret)
            {
                var error = Marshal.GetLastWin32Error();
                throw new SecurityException(
                    $"Exception impersonating user {creds.UserName} from domain {creds.Domain}, error code: {error}");
            }

            // The field is set only after success, so a failed logon leaves nothing to close.
            this.userToken = userToken;
        }

        /// <summary>
        /// Get the handle to the identity
        /// </summary>
        public IntPtr Handle => this.userToken;

        /// <summary>
        /// Determine what login type would be used for the domain
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        static UnsafeNativeMethods.LogonType GetAppropriateLogonType(string domain)
        {
            // A dotted name is treated as a DNS domain and compared to the machine's AD domain.
            if (domain.Contains("."))
            {
                string computerDomain;
                try
                {
                    computerDomain = Domain.GetComputerDomain().Name;
                }
                catch
                {
                    // handle potential error case for computers not in an AD domain
                    return UnsafeNativeMethods.LogonType.LOGON32_LOGON_NEW_CREDENTIALS;
                }

                // Only the machine's own domain gets a network logon; other dotted domains fall
                // through to new-credentials.
                if (domain.Equals(computerDomain, StringComparison.InvariantCultureIgnoreCase))
                    return UnsafeNativeMethods.LogonType.LOGON32_LOGON_NETWORK_CLEARTEXT;
            }
            else
            {
                // For the builtin domain this can accept only clear text credentials
                if (domain.Equals(Environment.UserDomainName, StringComparison.InvariantCultureIgnoreCase)
                    || domain.Equals(Environment.MachineName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return UnsafeNativeMethods.LogonType.LOGON32_LOGON_NETWORK_CLEARTEXT;
                }
            }

            // New-credentials logon keeps the local identity and uses the given credentials only
            // for outbound access.
            return UnsafeNativeMethods.LogonType.LOGON32_LOGON_NEW_CREDENTIALS;
        }

        /// <summary>
        /// Without a finalizer, a token that is never disposed is not closed here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && (this.userToken != IntPtr.Zero))
            {
                UnsafeNativeMethods.CloseHandle(this.userToken);
                this.userToken = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // The type has no finalizer; this only suppresses one in a derived type.
            GC.SuppressFinalize(this);
        }
    }
}
