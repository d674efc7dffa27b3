/*
 * Repository that has no pools: every LoadAll call returns a new empty list.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Licensing
{
    public class NullOrionPoolsRepository : IOrionPoolsRepository
    {
        public IReadOnlyCollection<OrionPool> LoadAll()
        {
            return new List<OrionPool>(0);
        }
    }
}
