/*
 * Creates connections; the out parameter lets an IConnectionFactory<SqlConnection> be used as an
 * IConnectionFactory<IDbConnection>.
 */
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.LogMgmt.Common.Storage
{
	public interface IConnectionFactory<out T> where T : IDbConnection
	{
		T CreateConnection();
	}
}
