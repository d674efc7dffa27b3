/*
 * Stores and returns a connection string through a setter and getter pair.
 */
namespace ValteMex.Orion.LogMgmt.Common.Storage
{
	public interface IConnectionStringStorage
	{
		void SetConnectionString(string connectionString);
		string GetConnectionString();
	}
}
