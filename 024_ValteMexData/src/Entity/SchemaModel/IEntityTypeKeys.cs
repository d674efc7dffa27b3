using System.Collections.Generic;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Key properties of an entity type, in declaration order; the indexer is 0 based.
    /// </summary>
    public interface IEntityTypeKeys: ISchemaElement, IEnumerable<IProperty>
    {
        /// <summary>
        /// Count of keys
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets a specific entity key by index
        /// </summary>
        IProperty this[int index] { get; }

        /// <summary>
        /// Gets the properties that form this entity key
        /// </summary>
        ISchemaElementLookup<IPropertyReference> Properties { get; }
    }
}
