using System.Data.SqlClient;

namespace ValteMex.Netflow.Contracts.FlowStorage
{
    /// <summary>
    /// Opens connections to the flow storage (column store) database; each call returns a new
    /// connection that the caller owns.
    /// </summary>
    public interface IColumnStoreConnectionFactory : IFlowStorageConnectionFactory<SqlConnection>
    {
    }
}
