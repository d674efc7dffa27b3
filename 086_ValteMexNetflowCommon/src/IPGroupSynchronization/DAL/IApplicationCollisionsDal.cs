/*
 * Resolves application collisions for the given IP group IDs on a caller-supplied SQL connection
 * and transaction, and returns them as a list.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using ValteMex.Netflow.Contracts.IPGroups;

namespace ValteMex.Netflow.Common.IPGroupSynchronization.DAL
{
    public interface IApplicationCollisionsDal
    {
        List<ApplicationCollision> ResolveApplicationCollisions(
            ICollection<int> ipGroupIDs,
            SqlConnection connection,
            SqlTransaction transaction);
    }
}
