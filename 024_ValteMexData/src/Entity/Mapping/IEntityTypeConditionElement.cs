using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Entity.Mapping
{
    /// <summary>
    /// Defines storage target existence check for entity type
    /// </summary>
    public interface IEntityTypeConditionElement: ISchemaElement
    {
        /// <summary>
        /// Column checked in the join predicate.
        /// </summary>
        string ColumnName { get; }
        /// <summary>
        /// Value the column must hold for a row to belong to this entity type.
        /// </summary>
        string Value { get; }
    }
}
