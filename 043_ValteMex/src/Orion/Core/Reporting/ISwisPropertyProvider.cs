/*
 * Contract for looking up a SwisEntity by string name. It has a Try-pattern variant that returns a
 * bool and an out entity, plus ancestor listing.
 */
using ValteMex.Orion.Core.Reporting.DAL;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Reporting
{
    public interface ISwisPropertyProvider
    {
        SwisEntity GetEntity(string entityName);

        bool TryGetEntity(string entityName, out SwisEntity entity);

        IEnumerable<SwisEntity> GetAncestors(string entityName);
    }
}
