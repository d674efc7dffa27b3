/*
 * Exposes a database's connection string and NetworkCredential as separate read-only properties
 * for DbConnection-based providers.
 */
using System.Net;
using ValteMex.Database.Client.Behaviors;

namespace ValteMex.Database.Client.Common
{
	[BehaviorAPI("ICommonDatabase")]
	public interface ICommonDatabase<out TDbConnection> where TDbConnection : System.Data.Common.DbConnection
	{
		string SafeConnectionString { get; }
		NetworkCredential ConnectionCredential { get; }
	}
}
