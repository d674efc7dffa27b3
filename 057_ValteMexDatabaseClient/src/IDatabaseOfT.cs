/*
 * Adds typed connection access to IDatabase and ICommandBuilder: a synchronous open, a cancellable
 * asynchronous open, and a method that passes a connection context to a callback.
 */
using System;
using System.Threading;

namespace ValteMex.Database.Client
{
	public interface IDatabase<out TDbConnection> : IDatabase, ICommandBuilder
		where TDbConnection : class, System.Data.IDbConnection
	{
		IConnection<TDbConnection> OpenConnection();
		IConnectionOpen<TDbConnection> UnsafeOpenAsync(CancellationToken cancellationToken);

		TResult RunWithConnectionContext<TResult>(Func<IConnectionContext<TDbConnection>, TResult> callback);
	}
}
