/*
 * A property that leads to a target entity type through a relationship.
 */
namespace ValteMex.Data.Entity.SchemaModel
{
    public interface INavigationProperty: IProperty
    {
        IEntityType TargetEntityType { get; }
        IRelationship Relationship { get; }
    }
}
