/*
 * Connection adapter over a DbConnection that keeps all behavior of DatabaseConnection except
 * command creation, which it switches to CommonCommand so commands run through the provider's
 * asynchronous DbCommand methods.
 */
using System.Data.Common;
using ValteMex.Database.Client.Behaviors;
using ValteMex.Database.Client.Implement;

namespace ValteMex.Database.Client.Common
{
    /// <summary>
    /// N.B. subclasses are required to add [BehaviorAPI] type descriptor
    /// </summary>
    [BehaviorAPI("CommonConnection")]
    public class CommonConnection<TDbConnection,TDbTransaction> : DatabaseConnection<TDbConnection, TDbTransaction>
        where TDbConnection : DbConnection
        where TDbTransaction : DbTransaction
    {
        protected internal CommonConnection(IDatabase<TDbConnection> database, TDbConnection connection)
            : base(database, connection)
        { }

        protected override IExecutableCommand CreateCommand(IConnection<TDbConnection> connection,
                                                            DataCommand commandInfo)
        {
            // Each call returns a new command bound to the passed connection; the interface path
            // in DatabaseConnection first checks that it shares this adapter's native connection.
            return new CommonCommand<TDbConnection>(connection, commandInfo);
        }
    }
}
