/*
 * Read access to a single pool's information, looked up by its pool id.
 */
using ValteMex.HighAvailability.Contract.Model;

namespace ValteMex.Orion.HighAvailability.Api.DataAccess
{
    public interface IPoolReadOperationsDal
    {
        PoolInfo GetPoolInfo(int poolId);
    }
}
