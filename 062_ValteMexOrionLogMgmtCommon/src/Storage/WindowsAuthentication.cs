namespace ValteMex.Orion.LogMgmt.Common.Storage
{
    using System.Data.SqlClient;
    using System.Net;
    using Orion.Common;
    using Orion.Common.Helpers;
    using Orion.Common.Models;
    using ValteMex.Data.SQL;

    /// <summary>
    /// Encapsulation of Windows authentication usage.
    /// </summary>
    class WindowsAuthentication : System.IDisposable
    {
        /// <summary>
        /// Used both for setup and for every impersonated connection.
        /// </summary>
        private readonly IConnectionStringProvider connectionStringProvider;
        /// <summary>
        /// Null means Windows authentication is off; this is also the lock object for the token.
        /// </summary>
        private NetworkCredential integratedCreds;
        private ImpersonateToken userToken;
        /// <summary>
        /// Set after a failed impersonation so the next call starts with a fresh logon.
        /// </summary>
        private bool userTokenRecycle;

        public WindowsAuthentication(IConnectionStringProvider connectionStringProvider)
        {
            this.connectionStringProvider = connectionStringProvider;
            this.InitializeIntegratedSecurity();
        }

        /// <summary>
        /// Parses connection to determine if the credentials are available for
        /// windows authentication.
        /// </summary>
        void InitializeIntegratedSecurity()
        {
            // Reading this throws if no connection string is stored.
            var connStr = this.connectionStringProvider.ConnectionString;
            var sqlConnStr = new SqlConnectionStringBuilder(connStr);

            // Azure AD password logins authenticate directly and are left without credentials, so
            // IsAvailable stays false.
            if (sqlConnStr.Authentication == SqlAuthenticationMethod.ActiveDirectoryPassword)
            {
                // In Azure AD we do not need impersonation
                return;
            }

            if (sqlConnStr.IntegratedSecurity)
            {
                this.integratedCreds = new NetworkCredential(sqlConnStr.UserID, sqlConnStr.Password, "");
                if (WinUserNameHelper.TryParse(sqlConnStr.UserID, out var userName))
                {
                    this.integratedCreds.UserName = userName.UserName;
                    this.integratedCreds.Domain = userName.Domain;
                }
            }
        }

        /// <summary>
        /// Create new database connections with impersonation.
        /// </summary>
        /// <returns></returns>
        public SqlConnection CreateNewImpersonateConnection()
        {
            Impersonator imp = null;
            // The token is shared and stays open between calls; only the impersonation ends per
            // call.
            ImpersonateToken tok = this.GetUserToken();
            try
            {
                imp = new Impersonator(tok);
                // The connection is opened while impersonating, so SQL sees the Windows account.
                return DatabaseFunctions.CreateConnection(this.connectionStringProvider.ConnectionString, null, true);
            }
            finally
            {
                // If impersonation could not start, the token is marked to be replaced next time.
                if (imp == null)
                {
                    this.userTokenRecycle = true; // impersonateToken not disposable, early recycle
                }
                else
                {
                    // Undoes impersonation before returning; the token stays cached for reuse.
                    imp.Dispose();
                }
            }
        }

        /// <summary>
        /// Acquire the Windows identity token. This is thread safe and may close an old, recycled token, and open
        /// a new token for use.
        /// </summary>
        /// <returns></returns>
        private ImpersonateToken GetUserToken()
        {
            // Locking the credentials object requires IsAvailable to be true, or this throws on a
            // null lock.
            lock (integratedCreds)
            {
                if (this.userTokenRecycle)
                {
                    // The old token is closed only inside the lock, so no other caller is handed a
                    // closed one.
                    this.userToken?.Dispose();
                    this.userToken = null;
                    this.userTokenRecycle = false;
                }

                if (this.userToken == null)
                {
                    this.userToken = new ImpersonateToken(this.integratedCreds);
                }
            }

            // Read outside the lock; another thread may recycle it right after.
            return this.userToken;
        }

        /// <summary>
        /// Status of Windows Authentication
        /// </summary>
        public bool IsAvailable
        {
            get { return this.integratedCreds != null; }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Closes the cached token; further impersonated connections would open a new one.
                this.userToken?.Dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
