using System.Diagnostics.CodeAnalysis;

using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Entity.Mapping
{
    /// <summary>
    /// Type used in entity types mapping element to define the type of mapping. 
    /// Currently two types of mapping are defined: entity type mapping and relationship mapping.
    /// </summary>
    public enum MappingType
    {
        /// <summary>
        /// Mapping of an entity type onto storage.
        /// </summary>
        EntityType,
        /// <summary>
        /// Mapping of a relationship; such mappings implement IRelationshipMapping.
        /// </summary>
        Relationship
    }

    /// <summary>
    /// Method defines mapping between entity type and store structure
    /// </summary>
    public interface IEntityTypeMapping : ISchemaElement
    {
        /// <summary>
        /// Gets associated <see cref="IEntityType"/>
        /// </summary>
        IEntityType EntityType { get; }

        /// <summary>
        /// Returns type of mapping
        /// </summary>
        MappingType MappingType { get; }

        /// <summary>
        /// Returns mapping partitions
        /// </summary>
        ISchemaElementLookup<IEntityMappingPartition> Partitions { get; }

        /// <summary>
        /// Finds a property mapping by the name of the origin <see cref="IProperty"/>
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="propertyMapping">Resulting propertyMapping</param>
        /// <returns>True if property is contained within this mapping, false otherwise</returns>
        bool GetPropertyMapping(string propertyName, out IPropertyMapping propertyMapping);
    }
}
