/*
 * Read-only queries for pool members: every member of one pool, the main-poller members, and a
 * single member looked up by info, id or host name.
 */
using System.Collections.Generic;
using ValteMex.HighAvailability.Contract.Model;

namespace ValteMex.Orion.HighAvailability.Api.DataAccess
{
    public interface IPoolMemberReadOperationsDal
    {
        IEnumerable<PoolMember> GetAllPoolMembers(int poolId);
        IEnumerable<PoolMember> GetMainServerPoolMembers();
        PoolMember GetPoolMember(PoolMemberInfo poolMemberInfo);
        PoolMember GetPoolMember(int poolMemberId);
        PoolMember GetPoolMember(string hostName);
    }
}
