/*
 * Describes the local pool member and decides whether a member suits a given pool type string.
 */
using ValteMex.HighAvailability.Contract.Model;

namespace ValteMex.HighAvailability.Contract
{
    abstract public class PoolMemberProviderBase
    {
        abstract public PoolMemberInfo GetLocalMemberInfo();
        abstract public bool IsMemberCompatableWithPoolType(string poolType);
    }
}
