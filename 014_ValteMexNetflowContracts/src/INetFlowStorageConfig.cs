/*
 * Stores a flow-storage connection string and reads it back through a bool-returning Try method
 * with an out value.
 */
namespace ValteMex.Netflow.Contracts
{
    public interface INetFlowStorageConfig
    {
        void SetConnectionString(string connectionString);
        bool TryDecodeConnectionString(out string connectionString);
    }
}
