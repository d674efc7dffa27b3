/*
 * Connection context for providers whose connection class has a public parameterless constructor;
 * it builds an unopened connection and assigns the database's connection string to it.
 */
using System.Runtime.CompilerServices;
using System.Data.Common;

namespace ValteMex.Database.Client.Common
{
    /// <summary>
    /// N.B. subclasses are required to add [BehaviorAPI] type descriptor
    /// </summary>
    [BehaviorAPI("GenericContext")]
    public class GenericContext<TDbConnection> : CommonContext<TDbConnection>
        where TDbConnection : DbConnection, new()
    {
        protected internal GenericContext(ICommonDatabase<TDbConnection> database)
            : base(database)
        {  }

        public override TDbConnection UnsafeCreateConnection()
        {
            // Opening is left to DatabaseClient, which disposes this connection if opening or
            // wrapping it fails.
            var connection = new TDbConnection();
            connection.ConnectionString = this.UnsafeConnectionString;
            return connection;
        }
    }
}
