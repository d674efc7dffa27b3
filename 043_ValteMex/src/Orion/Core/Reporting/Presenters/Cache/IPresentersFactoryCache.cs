/*
 * Contract for caching the closest managed entity name found for a pair of master and field entity
 * names.
 */
namespace ValteMex.Orion.Core.Reporting.Presenters.Cache
{
    public interface IPresentersFactoryCache
    {
        bool TryGetClosestManagedEntityName(string masterEntityName, string fieldEntityName, out string foundEntityName);

        void AddClosestManagedEntityName(string masterEntityName, string fieldEntityName, string value);
    }
}
