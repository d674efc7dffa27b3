/*
 * Hands out SQL connections for the log store, choosing on each call between a
 * Windows-impersonated connection and a plain one built from the same connection string.
 * WindowsAuthentication detects integrated security once, in the constructor, and reads the
 * connection string at that point. Disposing the factory releases the cached Windows token.
 */
namespace ValteMex.Orion.LogMgmt.Common.Storage
{
    using System;
    using System.Data.SqlClient;
    using Orion.Common;
    using ValteMex.Data.SQL;

    public class LogConnectionFactory : ISqlConnectionFactory, IDisposable
    {
        private readonly IConnectionStringProvider connectionStringProvider;
        private readonly WindowsAuthentication windowsAuthentication;

        public LogConnectionFactory(IConnectionStringProvider stringProvider)
        {
            this.connectionStringProvider = stringProvider ?? throw new ArgumentNullException(nameof(stringProvider));
            this.windowsAuthentication = new WindowsAuthentication(this.connectionStringProvider);
        }

        public SqlConnection CreateConnection()
        {
            // IsAvailable is true only when the connection string sets Integrated Security and
            // does not use Active Directory password authentication.
            if (this.windowsAuthentication.IsAvailable)
            {
                return this.windowsAuthentication.CreateNewImpersonateConnection();
            }

            return DatabaseFunctions.CreateConnection(this.connectionStringProvider.ConnectionString, null, false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.windowsAuthentication?.Dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
