/*
 * Declares database-level hooks: creating a connection context, wrapping a native connection as an
 * IConnection, and opening a native connection either synchronously or asynchronously with
 * cancellation.
 */
using System.Threading.Tasks;

namespace ValteMex.Database.Client.Behaviors
{
	[BehaviorAPI("IDatabaseBehavior")]
	public interface IDatabaseBehavior<TDbConnection> where TDbConnection : class, System.Data.IDbConnection
	{
		IConnectionContext<TDbConnection> CreateContext();

		IConnection<TDbConnection> CreateAdapter(TDbConnection connection);

		void UnsafeOpenConnection(TDbConnection connection);
		Task UnsafeOpenConnectionAsync(TDbConnection connection, System.Threading.CancellationToken cancel);
	}
}
