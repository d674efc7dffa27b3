using System.Data;
using System.Net;

namespace ValteMex.Database.Client.Implement
{
    /// <summary>
    /// Base of the short-lived contexts a database creates to make one native connection.
    /// </summary>
    [BehaviorAPI("ConnectionContext")]
    public abstract class ConnectionContext<TDbConnection> : IConnectionContext<TDbConnection>
        where TDbConnection : class, IDbConnection
    {
        public abstract string UnsafeConnectionString { get; }
        public abstract NetworkCredential UnsafeNetworkCredential { get; }
        public abstract TDbConnection UnsafeCreateConnection();

        public virtual void Dispose()
        {
        }
    }
}
