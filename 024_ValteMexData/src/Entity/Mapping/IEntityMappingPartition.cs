using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Entity.Mapping
{
    /// <summary>
    /// Groups the mapping fragments of an entity type mapping.
    /// </summary>

    public interface IEntityMappingPartition: ISchemaElement
    {
        /// <summary>
        /// Fragments in the order they were defined; relationship partitions expect every fragment
        /// to be a relationship fragment.
        /// </summary>
        ISchemaElementLookup<IMappingFragment> MappingFragments { get; }
    }
}
