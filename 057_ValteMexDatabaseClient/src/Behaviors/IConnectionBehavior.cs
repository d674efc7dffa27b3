/*
 * Declares the provider-specific connection hooks: the owning database, isolation-level lookup and
 * command creation. The two-parameter form adds creating a native transaction and wrapping it in
 * the library's transaction type.
 */
using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Database.Client.Behaviors
{
	[BehaviorAPI("IConnectionBehavior")]
	public interface IConnectionBehavior<TDbConnection> :
		IConnection<TDbConnection>
		where TDbConnection : class, System.Data.IDbConnection
	{
		IDatabase<TDbConnection> Database { get; }

		IsolationLevel GetSupportedIsolation(IsolationLevel isolationLevel);
		
		IExecutableCommand CreateCommand(IConnection<TDbConnection> connection, DataCommand commandInfo);
	}

	[BehaviorAPI("IConnectionBehavior")]
	public interface IConnectionBehavior<TDbConnection, TDbTransaction> : IConnectionBehavior<TDbConnection>
		where TDbConnection : class, System.Data.IDbConnection
		where TDbTransaction : class, System.Data.IDbTransaction
	{
		/// <summary>
		/// Returns the native transaction type that CreateAdapter takes as input, so the two calls
		/// can be chained.
		/// </summary>
		TDbTransaction CreateTransaction(IsolationLevel isolationLevel);
		ITransaction<TDbConnection> CreateAdapter(TDbTransaction transaction);
	}
}
