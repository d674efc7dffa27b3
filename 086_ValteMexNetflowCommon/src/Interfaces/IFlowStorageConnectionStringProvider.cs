/*
 * Exposes a flow storage connection string that callers can both read and replace.
 */
namespace ValteMex.Netflow.Common.Interfaces
{
    public interface IFlowStorageConnectionStringProvider
    {
        string ConnectionString { get; set; }
    }
}
