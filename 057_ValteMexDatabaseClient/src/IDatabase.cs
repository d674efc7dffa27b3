/*
 * Untyped database contract for opening connections synchronously or through an asynchronous open
 * handle, and for building commands.
 */
using System.Data;
using System.Threading;
using ValteMex.Database.Client.Behaviors;

namespace ValteMex.Database.Client
{
    public interface IDatabase : ICommandBuilder
    {
        IConnection OpenConnection();
        IConnectionOpen<IDbConnection> UnsafeOpenAsync(CancellationToken cancellationToken);
    }
}
