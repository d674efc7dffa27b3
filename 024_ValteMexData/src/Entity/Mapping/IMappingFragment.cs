using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Entity.Mapping
{
    /// <summary>
    /// Mapping fragments define mapping for a single storage entity type
    /// </summary>
    /// <remarks>
    /// Mapping fragments allow to map a single entity type to different storage types.
    /// 
    /// Mapping fragments with an OPTIONAL flag are left-joined with the rest of the mapping depending upon the JOIN TYPE property. Mapping fragments with
    /// a Transient flag are a prerequisite for another mapping, they are used to map artifacts for further fragments.
    /// 
    /// Mapping fragments have entity type conditions that define predicates used in a join clause.
    /// 
    /// In general fragments control how entity type values map to the different values in the store. Entity type difference are used as the basis to
    /// determine mapping predicates.
    /// </remarks>
    public interface IMappingFragment : ISchemaElement
    {
        /// <summary>
        /// Gets storage table for this mapping
        /// </summary>
        IStorageElement StorageEntityType { get; }

        /// <summary>
        /// Gets join type
        /// </summary>
        JoinType JoinType { get; }

        /// <summary>
        /// Gets entity type conditions for this mapping
        /// </summary>
        IEnumerable<IEntityTypeConditionElement> EntityTypeConditions  { get; }

        /// <summary>
        /// Gets all property mappings 
        /// </summary>
        ISchemaElementLookup<IPropertyMapping> Mappings { get; }

        /// <summary>
        /// Gets all argument mappings
        /// </summary>
        ISchemaElementLookup<IArgumentMapping> ArgumentMappings { get; }

        /// <summary>
        /// Identifies optional mapping fragments
        /// </summary>
        bool Optional { get; }
        
        /// <summary>
        /// Defines mapping which does not affect result set
        /// </summary>
        bool Transient { get; }

        /// <summary>
        /// Gets all key mappings. An empty set indicates that all keys simply
        /// join with storage primary key columns
        /// </summary>
        ISchemaElementLookup<IKeyMapping> KeyMappings { get; }
    }

  
}
