/*
 * Creates SQL connections to the flow storage database from the connection string the provider
 * supplies. The constructor parses that string once, and when it asks for integrated security it
 * keeps the user ID and password as Windows credentials, splitting a domain-qualified name when it
 * can be parsed. Each later request either creates a plain connection or, when credentials are
 * held, creates it under impersonation with a cached token. If impersonation fails to start, the
 * token is marked so the next request disposes it and builds a new one.
 */
using ValteMex.Data.SQL;
using System;
using System.Data.SqlClient;
using System.Net;
using ValteMex.Netflow.Common.Interfaces;
using ValteMex.Netflow.Contracts.FlowStorage;
using ValteMex.Orion.Common;
using ValteMex.Orion.Common.Helpers;
using ValteMex.Orion.Common.Models;

namespace ValteMex.Netflow.Common.FlowStorage
{
    public class ColumnStoreConnectionFactory : IColumnStoreConnectionFactory
    {
        private readonly IFlowStorageConnectionStringProvider stringProvider;

        /// <summary>
        /// Stays null unless the connection string sets integrated security; CreateNewConnection
        /// picks its branch on this, and GetUserToken locks on it.
        /// </summary>
        private NetworkCredential integratedCreds;

        private ImpersonateToken userToken;

        /// <summary>
        /// Set when an Impersonator could not be built; read and cleared under the lock in
        /// GetUserToken.
        /// </summary>
        private bool userTokenRecycle;

        public ColumnStoreConnectionFactory(IFlowStorageConnectionStringProvider stringProvider)
        {
            if (stringProvider == null)
            {
                throw new ArgumentNullException("stringProvider");
            }

            this.stringProvider = stringProvider;
            this.InitializeIntegratedSecurity();
        }

        private void InitializeIntegratedSecurity()
        {
            var csb = new SqlConnectionStringBuilder(this.stringProvider.ConnectionString);
            if (csb.IntegratedSecurity)
            {
                // The domain starts empty and is replaced below only if the user ID parses as a
                // domain-qualified name; otherwise the whole user ID stays as the user name.
                this.integratedCreds = new NetworkCredential(csb.UserID, csb.Password, "");
                WinUserName winUserName;
                if (WinUserNameHelper.TryParse(csb.UserID, out winUserName))
                {
                    this.integratedCreds.UserName = winUserName.UserName;
                    this.integratedCreds.Domain = winUserName.Domain;
                }
            }
        }

        public SqlConnection CreateNewConnection()
        {
            return (this.integratedCreds == null) ?
                DatabaseFunctions.CreateConnection(this.stringProvider.ConnectionString, null, false) :
                this.CreateNewImpersonateConnection();
        }

        private ImpersonateToken GetUserToken()
        {
            // Only reached when integratedCreds is non-null, so the lock target exists. The lock
            // makes the recycle and the lazy creation one step, so concurrent callers share one
            // token rather than each creating their own.
            lock (this.integratedCreds)
            {
                if (this.userTokenRecycle)
                {
                    if (this.userToken != null)
                    {
                        this.userToken.Dispose();
                    }
                    this.userToken = null;
                    this.userTokenRecycle = false;
                }

                if (this.userToken == null)
                {
                    this.userToken = new ImpersonateToken(this.integratedCreds);
                }
            }

            return this.userToken;
        }

        private SqlConnection CreateNewImpersonateConnection()
        {
            Impersonator impersonator = null;
            // The token is fetched before the try block, so an exception thrown while creating the
            // token skips the finally block and does not set the recycle flag.
            var t = this.GetUserToken();
            try
            {
                impersonator = new Impersonator(t);
                return DatabaseFunctions.CreateConnection(this.stringProvider.ConnectionString, null, true);
            }
            finally
            {
                // impersonator is still null only if the Impersonator constructor threw; in that
                // case the cached token is treated as bad. Otherwise the impersonator is disposed
                // whether or not the connection was created.
                if (impersonator == null)
                {
                    // indicate that we want to recycle the user token the next time around
                    this.userTokenRecycle = true;
                }
                else
                {
                    impersonator.Dispose();
                }
            }
        }
    }
}
