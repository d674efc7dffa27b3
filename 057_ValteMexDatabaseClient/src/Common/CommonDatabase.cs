/*
 * Database client for DbConnection providers that stores a connection string and an optional
 * credential and exposes them to contexts through the ICommonDatabase interface. It wraps each
 * opened connection in a CommonConnection and opens connections with the provider's OpenAsync.
 * Creating the connection context stays abstract, so a subclass decides how native connections are
 * built.
 */
using System;
using System.Data.Common;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Database.Client.Behaviors;
using ValteMex.Database.Client.Implement;

namespace ValteMex.Database.Client.Common
{
    /// <summary>
    /// N.B. subclasses are required to add [BehaviorAPI] type descriptor
    /// </summary>
    [BehaviorAPI("CommonDatabase")]
    public abstract class CommonDatabase<TDbConnection> : DatabaseClient<TDbConnection>, ICommonDatabase<TDbConnection>
        where TDbConnection : DbConnection
    {
        /// <summary>
        /// The private setters mean only the constructor assigns these values, though an override
        /// may return something else.
        /// </summary>
        protected virtual string SafeConnectionString { get; private set; }
        protected virtual NetworkCredential ConnectionCredential { get; private set; }

        protected CommonDatabase(string connectionString, NetworkCredential credential=null)
        { 
            this.SafeConnectionString = connectionString;
            this.ConnectionCredential = credential;
        }

        string ICommonDatabase<TDbConnection>.SafeConnectionString
        {
            // A null connection string is accepted by the constructor and only fails here, at the
            // point a context reads it.
            get { return SafeConnectionString ?? throw new ArgumentNullException(nameof(SafeConnectionString)); }
        }
        NetworkCredential ICommonDatabase<TDbConnection>.ConnectionCredential
        {
            get { return this.ConnectionCredential; }
        }

        #region IDatabaseBehavior behaviors
        protected override IConnection<TDbConnection> CreateAdapter(TDbConnection connection)
        {
            // DbTransaction is fixed as the transaction type, so each transaction begun by the
            // resulting connection is cast to DbTransaction.
            return new CommonConnection<TDbConnection, DbTransaction>(this, connection);
        }

        protected override async Task ConnectionOpenAsync(TDbConnection connection, CancellationToken cancel)
        {
            await connection.OpenAsync(cancel).ConfigureAwait(false);
        }
        #endregion IDatabaseBehavior
    }
}
