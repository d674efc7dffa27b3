/*
 * Names of the Windsor components the installer registers, used both to check for existing
 * registrations and to wire the cache factory to its settings component.
 */
namespace ValteMex.Orion.Orchestrators.VeloCloud.Common.IoC
{
    #pragma warning disable S2386 // Constants should be "readonly static" instead

    public static class BindingConstants
    {
        public const string NamedDependency_VeloCloudCacheTimeToLiveProviderFactory = "VeloCloudCacheTimeToLiveProviderFactory";
        public const string NamedDependency_OrchestratorsVeloCloudCacheSettings = "OrchestratorsVeloCloudCacheSettings";
    }

    #pragma warning restore S2386 // Constants should be "readonly static" instead
}
