/*
 * Gathers SQL connection creation, the core ISqlHelper and extra command helpers into one storage
 * contract. It adds async variants that return Tasks, plus a way to build a stored-procedure
 * SqlCommand from its name.
 */
using System.Data.Common;
using System.Data.SqlClient;
using System.Threading.Tasks;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.LogMgmt.Common.Storage
{
	public interface ILogStorageController : ISqlConnectionFactory, IConnectionFactory<SqlConnection>, ValteMex.Orion.Core.Common.ISqlHelper
	{
		int ExecuteNonQuery(SqlCommand command, System.Action<SqlConnection> connectionModifier);
		Task<DbDataReader> ExecuteReaderAsync(SqlCommand command);
		Task<object> ExecuteScalarAsync(SqlCommand command);
		Task<int> ExecuteNonQueryAsync(SqlCommand command);
		SqlCommand GetStoredProcCommand(string storedProcedureName);
	}
}
