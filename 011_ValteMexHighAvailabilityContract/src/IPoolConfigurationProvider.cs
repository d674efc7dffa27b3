/*
 * Declares a read-only PoolConfiguration property, which ILocalPoolSnapshot also inherits.
 */
using ValteMex.HighAvailability.Contract.Model;

namespace ValteMex.HighAvailability.Contract
{
    public interface IPoolConfigurationProvider
    {
        PoolConfiguration PoolConfiguration { get; }
    }
}
