/*
 * Discovery cache modes; DoNotUseCache is 0, the default value.
 */
namespace ValteMex.Orion.Core.Common.Enums;

public enum DiscoveryCacheConfiguration
{
    DoNotUseCache,
    ForceInvalidation,
    EnableCaching
}
