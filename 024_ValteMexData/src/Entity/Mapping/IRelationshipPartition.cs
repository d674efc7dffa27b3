using System.Collections.Generic;

using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Entity.Mapping
{
    /// <summary>
    /// Specifies mapping  between  an entity type and one or more data sources
    /// 
    /// Currently we maintain a partition only to 
    /// be able to map entity types differently for separate querying scenarios that are necessary for us. One such scenario
    /// is mapping storage types associated with direct targets of a relationship after this mapping is applied we restrict
    /// rows in the relationship instance to rows that belong only to types associated with immediate targets.
    /// </summary>
    public interface IRelationshipPartition: IEntityMappingPartition
    {
        /// <summary>
        /// Storage tables named by the partition's fragments, in fragment order; empty until the
        /// partition is resolved and may contain duplicates.
        /// </summary>
        IEnumerable<string> RelatedStorageNames { get; }
    }
}
