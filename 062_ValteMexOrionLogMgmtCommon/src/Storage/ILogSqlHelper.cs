/*
 * Extends the core ISqlHelper with overloads that take the caller's connection and transaction, so
 * several commands can share one transaction the caller controls.
 */
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.LogMgmt.Common.Storage
{
	public interface ILogSqlHelper : ValteMex.Orion.Core.Common.ISqlHelper
	{
		int ExecuteNonQuery(SqlCommand command, SqlConnection connection, SqlTransaction transaction);

		IDataReader ExecuteReader(SqlCommand command, SqlConnection connection, SqlTransaction transaction);
	}
}
