namespace ValteMex.Orion.Core.Common.DALs;

/// <summary>
/// Defines a contract to interact with ManagedEntity SWIS table in the Orion database.
/// </summary>
public interface ISwisManagedEntityDAL
{
    /// <summary>
    /// Looks up whether the entity with this type and URI is unmanaged.
    /// </summary>
    bool IsObjectStatusUnmanaged(string entityType, string uri);
}
