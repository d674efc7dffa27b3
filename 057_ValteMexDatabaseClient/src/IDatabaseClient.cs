namespace ValteMex.Database.Client
{
	/// <summary>
	/// A database client of a known provider type, as implemented by DatabaseClient.
	/// </summary>
	[BehaviorAPI("IDatabaseClient")]
	public interface IDatabaseClient<out TDbConnection> : IDatabase<TDbConnection>
		where TDbConnection : class, System.Data.IDbConnection
	{
	}
}
