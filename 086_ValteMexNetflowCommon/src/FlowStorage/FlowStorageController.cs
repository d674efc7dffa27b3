/*
 * Wraps a column-store connection factory and forwards commands to SqlHelper. Overloads without a
 * connection create and dispose a new connection per call. Overloads that take a connection or
 * transaction reject null and leave closing to the caller. The IDb overloads cast with `as` and
 * skip those null checks. ExecuteReader is the exception to per-call disposal: its connection
 * stays open until the returned reader is closed.
 */
using ValteMex.Data.SQL;
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Netflow.Contracts.FlowStorage;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Common.FlowStorage
{
	public class FlowStorageController : IFlowStorageController
	{
		private readonly IColumnStoreConnectionFactory connectionFactory;

		/// <summary>
		/// Rejects a null factory, so every later call can rely on connectionFactory.
		/// </summary>
		public FlowStorageController(IColumnStoreConnectionFactory connectionFactory)
		{
			if (connectionFactory == null)
				throw new ArgumentNullException("connectionFactory");

			this.connectionFactory = connectionFactory;
		}

		/// <summary>
		/// Each read builds a new controller, factory and provider. The connection string itself is
		/// cached statically by the provider.
		/// </summary>
		public static FlowStorageController Default
		{
			get
			{
				return new FlowStorageController(new ColumnStoreConnectionFactory(new FlowStorageConnectionStringProvider()));
			}
		}

		#region IFlowStorageConnectionFactory impl

		public SqlConnection CreateNewConnection()
		{
			return connectionFactory.CreateNewConnection();
		}

		#endregion

		#region ExecuteNonQuery

		/// <summary>
		/// The connection is disposed when the call returns.
		/// </summary>
		public int ExecuteNonQuery(SqlCommand command)
		{
			using (var connection = CreateNewConnection())
			{
				return SqlHelper.ExecuteNonQuery(command, connection);
			}
		}

		public int ExecuteNonQuery(SqlCommand command, SqlConnection connection)
		{
			ValidateSqlConnectionIsNotNull(connection);

			return SqlHelper.ExecuteNonQuery(command, connection);
		}

		/// <summary>
		/// A non-Sql object becomes null here instead of failing the cast, and unlike the typed
		/// overload, nothing checks the connection or transaction for null.
		/// </summary>
		public int ExecuteNonQuery(IDbCommand command, IDbConnection connection, IDbTransaction tran)
		{
			return SqlHelper.ExecuteNonQuery(command as SqlCommand, connection as SqlConnection, tran as SqlTransaction);
		}

		public int ExecuteNonQuery(SqlCommand command, SqlConnection connection, SqlTransaction tran)
		{
			ValidateSqlConnectionIsNotNull(connection);
			ValidateSqlTransactionIsNotNull(tran);

			return SqlHelper.ExecuteNonQuery(command, connection, tran);
		}

		#endregion

		#region ExecuteReader

		/// <summary>
		/// The connection belongs to the returned reader, so the caller must dispose the reader to
		/// release it.
		/// </summary>
		public IDataReader ExecuteReader(SqlCommand command)
		{
			return SqlHelper.ExecuteReader(command, CreateNewConnection(), null, CommandBehavior.CloseConnection);
		}

		#endregion

		#region ExecuteScalar

		public object ExecuteScalar(SqlCommand command)
		{
			using (SqlConnection connection = CreateNewConnection())
			{
				return SqlHelper.ExecuteScalar(command, connection);
			}
		}

		public object ExecuteScalar(SqlCommand command, SqlConnection connection)
		{
			ValidateSqlConnectionIsNotNull(connection);

			return SqlHelper.ExecuteScalar(command, connection);
		}

		/// <summary>
		/// Has the same `as` casting and lack of null checks as the IDb ExecuteNonQuery overload.
		/// </summary>
		public object ExecuteScalar(IDbCommand command, IDbConnection connection, IDbTransaction tran)
		{
			return SqlHelper.ExecuteScalar(command as SqlCommand, connection as SqlConnection, tran as SqlTransaction);
		}

		public object ExecuteScalar(SqlCommand command, SqlConnection connection, SqlTransaction tran)
		{
			ValidateSqlConnectionIsNotNull(connection);
			ValidateSqlTransactionIsNotNull(tran);

			return SqlHelper.ExecuteScalar(command, connection, tran);
		}

		#endregion

		#region Command factories

		public SqlCommand GetTextCommand(string query)
		{
			return SqlHelper.GetTextCommand(query);
		}

		public SqlCommand GetStoredProcCommand(string storedProcedureName)
		{
			return SqlHelper.GetStoredProcCommand(storedProcedureName);
		}

		#endregion

		#region ExecuteDataTable

		/// <summary>
		/// Passes a null transaction and disposes the new connection after the table is returned.
		/// </summary>
		public DataTable ExecuteDataTable(SqlCommand command)
		{
			using (var connection = CreateNewConnection())
			{
				return SqlHelper.ExecuteDataTable(command, connection, null);
			}
		}

		public DataTable ExecuteDataTable(SqlCommand command, SqlConnection connection)
		{
			ValidateSqlConnectionIsNotNull(connection);

			return SqlHelper.ExecuteDataTable(command, connection, null);
		}

		#endregion

		#region connection validators

		/// <summary>
		/// Raises ArgumentNullException naming the parameter, so an explicit null is reported
		/// instead of silently replaced by a new connection.
		/// </summary>
		private void ValidateSqlConnectionIsNotNull(SqlConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection", "FlowStorageController: SQL Connection must be set if is explicitly passed as an argument");
			}
		}

		private void ValidateSqlTransactionIsNotNull(SqlTransaction tran)
		{
			if (tran == null)
			{
				throw new ArgumentNullException("tran", "FlowStorageController: SQL Transaction must be set if is explicitly passed as an argument");
			}
		}

		#endregion
	}
}
