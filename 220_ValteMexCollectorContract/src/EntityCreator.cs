using System.Collections.Generic;

namespace ValteMex.Collector.Contract
{
    /// <summary>
    /// A plug-in's source of entities for a polling engine, and their synchronisation with it.
    /// </summary>
    public interface IEntityCreator2
    {
        IEnumerable<Entity> Entities(IPollingEngine engine);

        int MaxLicensedEntities { get; }

        int GetMaxLicensedEntities(IPollingEngine engine);

        bool IsLicensedForRemoteEngine();

        void SyncEntity(Entity entity, ISyncEntityContext context);
    }

    /// <summary>
    /// The polling engine that the host asks entities for.
    /// </summary>
    public interface IPollingEngine
    {
    }

    /// <summary>
    /// What one synchronisation of an entity changed, by property name.
    /// </summary>
    public interface ISyncEntityContext
    {
        IDictionary<string, EntityProperty> ChangedProperties { get; }
    }
}
