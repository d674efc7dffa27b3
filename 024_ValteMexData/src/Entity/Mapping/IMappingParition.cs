using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Entity.Mapping
{
    /// <summary>
    /// Specifies mapping between an entity type and data source element
    /// </summary>
    public interface IPropertyMapping : ISchemaElement
    {
        /// <summary>
        /// Property name
        /// </summary>
        string Property { get; }

        /// <summary>
        /// Storage column the property maps to.
        /// </summary>
        string Column { get; }

        /// <summary>
        /// Gets transform function
        /// </summary>
        ITransformElement Transform { get; }
    }

    /// <summary>
    /// Type used in the jointype element in entity type mapping. Based on type of join the mapped data source is 
    /// either inner joined or left joined with the rest of the mapping fragments  related to an entity type. Default value is inner.
    /// </summary>
    public enum JoinType
    {
        /// <summary>
        /// Mapping represented by a fragment is required as a prerequisite for its neighbors
        /// </summary>
        Inner,

        /// <summary>
        /// Mapping represented by a fragment is optional and is joined iff the table is queried
        /// </summary>
        Left
    }
}
