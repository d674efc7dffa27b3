using System;

namespace ValteMex.Database.Client
{
	/// <summary>
	/// A transaction is itself a connection and command builder, so commands built on it join it.
	/// </summary>
	public interface ITransaction : IConnection, ICommandBuilder, IDisposable
	{
		void Complete();
		void Rollback();

		/// <summary>
		/// Exposes the underlying ADO.NET transaction.
		/// </summary>
		System.Data.IDbTransaction NativeTransaction { get; }
	}

	/// <summary>
	/// A transaction on a connection of a known provider type.
	/// </summary>
	public interface ITransaction<out TDbConnection> : ITransaction, IConnection<TDbConnection>
		where TDbConnection : class, System.Data.IDbConnection
	{
	}
}
