/*
 * Base class for entries filled from database rows, with static helpers that run parameterized
 * text commands through SqlHelper. Each helper rejects an empty command and any null parameter
 * before building the command, then adds the parameters and picks the SqlHelper overload that
 * matches the connection and transaction given. A transaction is accepted only together with a
 * connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
	/// <summary>
	/// Subclasses supply UpdateData to copy one DataRow into their properties, and use the helpers
	/// below to get that row.
	/// </summary>
	public abstract class BaseEntry
	{
		/// <summary>
		/// Update properties from database raw data
		/// </summary>
		/// <param name="dbData">raw data</param>
		protected abstract void UpdateData(DataRow dbData);

		#region DB execution utils
		/// <summary>
		/// Returns null both when SqlHelper gives no table and when the table has zero rows, so
		/// callers test for null only and never see an empty table.
		/// </summary>
		protected static DataTable ExecuteDataTable(string command, params SqlParameter[] args)
		{
			if (String.IsNullOrEmpty(command))
				throw new ArgumentNullException("command");

			// All parameters are checked before the command exists, so a null parameter leaves
			// nothing half built.
			foreach (SqlParameter arg in args)
				if (arg == null)
					throw new ArgumentNullException("arg");

			DataTable results = null;

			using (SqlCommand cmd = SqlHelper.GetTextCommand(command))
			{
				foreach (SqlParameter arg in args)
				{
					// The caller's SqlParameter objects join this command's collection, and
					// ADO.NET refuses a parameter that already belongs to another collection, so
					// each call needs fresh parameter objects.
					cmd.Parameters.Add(arg);
				}
				results = SqlHelper.ExecuteDataTable(cmd);
			}

            if (results == null || results.Rows.Count == 0)
			{
				return null;
			}

			return results;
		}

		protected static Object ExecuteScalar(string command, params SqlParameter[] args)
		{
			// Passes no connection and no transaction, so SqlHelper's default connection is used.
			return ExecuteScalar(null, null, command, args);
		}

        protected static Object ExecuteScalar(SqlConnection sqlConnection, SqlTransaction sqlTransaction, string command, params SqlParameter[] args)
		{
			if (String.IsNullOrEmpty(command))
				throw new ArgumentNullException("command");
			// A transaction is tied to a connection, so passing one without the other is rejected
			// up front.
			if (null == sqlConnection && null != sqlTransaction)
				throw new ArgumentNullException("sqlConnection");

			foreach (SqlParameter arg in args)
				if (arg == null)
					throw new ArgumentNullException("arg");

			using (SqlCommand cmd = SqlHelper.GetTextCommand(command))
			{
				foreach (SqlParameter arg in args)
				{
					cmd.Parameters.Add(arg);
				}

				// Neither given uses the default connection, connection only runs without a
				// transaction, and both given runs inside the transaction.
				if (null == sqlTransaction && null == sqlConnection)
				{
					return SqlHelper.ExecuteScalar(cmd);
				}
				if (null == sqlTransaction)
					return SqlHelper.ExecuteScalar(cmd, sqlConnection);
				return SqlHelper.ExecuteScalar(cmd, sqlConnection, sqlTransaction);
			}
		}

		protected static int ExecuteNonQuery(string command, params SqlParameter[] args)
		{
			return ExecuteNonQuery(null, null, command, args);
		}

		/// <summary>
		/// Same checks and overload choice as ExecuteScalar; the result is whatever row count
		/// SqlHelper.ExecuteNonQuery returns.
		/// </summary>
		protected static int ExecuteNonQuery(SqlConnection sqlConnection, SqlTransaction sqlTransaction, string command, params SqlParameter[] args)
		{
			if (String.IsNullOrEmpty(command))
				throw new ArgumentNullException("command");
			if (null == sqlConnection && null != sqlTransaction)
				throw new ArgumentNullException("sqlConnection");

			foreach (SqlParameter arg in args)
				if (arg == null)
					throw new ArgumentNullException("arg");

			int result;
			using (SqlCommand cmd = SqlHelper.GetTextCommand(command))
			{
				foreach (SqlParameter arg in args)
				{
					cmd.Parameters.Add(arg);
				}

				if (null == sqlTransaction && null == sqlConnection)
				{
					result = SqlHelper.ExecuteNonQuery(cmd);
				}
				else if (null == sqlTransaction)
				{
					result = SqlHelper.ExecuteNonQuery(cmd, sqlConnection);
				}
				else
				{
					result = SqlHelper.ExecuteNonQuery(cmd, sqlConnection, sqlTransaction);
				}
			}

			return result;
		}
		#endregion
	}
}
