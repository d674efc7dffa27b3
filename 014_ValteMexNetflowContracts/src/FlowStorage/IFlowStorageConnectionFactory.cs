/*
 * Creates new connections of type T; the out variance lets a factory for a derived connection type
 * be used where a base type is expected.
 */
using System.Data;

namespace ValteMex.Netflow.Contracts.FlowStorage
{
    public interface IFlowStorageConnectionFactory<out T>
        where T : IDbConnection
    {
        T CreateNewConnection();
    }
}
