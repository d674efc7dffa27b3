/*
 * Supplies plugin types: it lists the resource and facility type names it offers, returns default
 * configurations for a given pool member, and builds resource or facility objects from a type
 * name, the member and its ConfigParameters.
 */
using System.Collections.Generic;
using ValteMex.HighAvailability.Contract.Model;

namespace ValteMex.HighAvailability.Contract
{
    abstract public class ResourceProviderBase
    {
        abstract public IEnumerable<string> GetResourcesTypes();

        abstract public IEnumerable<string> GetFacilityTypes();

        abstract public IEnumerable<ResourceConfig> GetDefaultResourcesConfiguration(PoolMemberInfo poolMember);

        abstract public IEnumerable<FacilityConfig> GetDefaultFacilityConfiguration(PoolMemberInfo poolMember);

        abstract public ResourceBase CreateResource(string type, PoolMemberInfo poolMemberInfo, ConfigParameters parameters);

        abstract public FacilityBase CreateFacility(string type, PoolMemberInfo poolMemberInfo, ConfigParameters parameters);
    }
}
