using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

/// <summary>
/// Operations with discovery profiles.
/// </summary>
public interface IDiscoveryProfilesDAL
{
    /// <summary>
    /// Maps discovery profiles to the engines they belong to.
    /// </summary>
    IEnumerable<DiscoveryProfileToEngine> GetEngineForProfiles();
}
