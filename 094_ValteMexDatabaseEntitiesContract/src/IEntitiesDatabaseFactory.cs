using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Database.Entities.Contracts
{
	/// <summary>
	/// Provides a way to initialize the database connection according to policies of the given environment.
	/// </summary>
	public interface IEntitiesDatabaseFactory
	{
		/// <summary>
		/// Asynchronous form of InitializeDatabase; the token can cancel the connection setup.
		/// </summary>
		Task<IEntitiesDatabase> InitializeDatabaseAsync(CancellationToken cancellation = default);
		/// <summary>
		/// Blocking form of InitializeDatabaseAsync.
		/// </summary>
		IEntitiesDatabase InitializeDatabase();
	}
}
