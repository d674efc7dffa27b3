/*
 * Enumerates the three provider kinds that the factory can build.
 */
namespace ValteMex.Orion.Orchestrators.Common.API.Caching
{
    public enum CacheTimeToLiveType
    {
        Default,
        Polling,
        Inventory
    }
}
