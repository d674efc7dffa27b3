using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Entity.Mapping
{
    /// <summary>
    /// Defines mapping for a relationship
    /// </summary>
    public interface IRelationshipMapping: IEntityTypeMapping
    {
        /// <summary>
        /// Gets associated <see cref="IRelationship"/>
        /// </summary>
        IRelationship Relationship { get; }
    }
}
