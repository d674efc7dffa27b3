using System.Data.SqlClient;

namespace ValteMex.Orion.Core.Common.DALs;

/// <summary>
/// Both methods run on a connection supplied by the caller.
/// </summary>
public interface IContainerCustomPropertyDAL
{
    /// <summary>
    /// Create new container properties record. When connection has no active transaction 
    /// method performs one. This method is idempotent. It can be use also for updating.
    /// </summary>
    /// <param name="containerId">The container Id.</param>
    /// <param name="connection">The connection.</param>
    void Create(int containerId, SqlConnection connection);

    /// <summary>
    /// Delete container properties record. 
    /// </summary>
    /// <param name="containerId">The container Id.</param>
    /// <param name="connection">The connection.</param>
    void Delete(int containerId, SqlConnection connection);
}
