/*
 * Hands out database connections that are already open, synchronously or asynchronously, and gets
 * the underlying SqlConnection back from an IDbConnection when SqlClient-specific calls need it.
 */
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Database.Shared
{
    public interface IConnectionFactory
    {
        Task<IDbConnection> CreateAndOpenAsync(CancellationToken cancellation = default);
        IDbConnection CreateAndOpen();

        SqlConnection RetrieveSqlConnection(IDbConnection connection);
    }
}
