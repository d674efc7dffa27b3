using System.Data.SqlClient;

namespace ValteMex.Orion.LogMgmt.Common.Storage
{
	/// <summary>
	/// Creates a new connection to the log database on each call.
	/// </summary>
	public interface ISqlConnectionFactory
	{
		SqlConnection CreateConnection();
	}
}
