/*
 * Declares a lookup that returns the SQL Server address as a string.
 */
namespace ValteMex.Administration.SystemInfoCollector
{
	public interface IOrionSqlServerProvider
	{
		string GetOrionSqlServerAddress();
	}
}
