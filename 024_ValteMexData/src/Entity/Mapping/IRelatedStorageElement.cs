using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Entity.Mapping
{
    /// <summary>
    /// Names a storage entity that a relationship mapping fragment joins; the name is its identity.
    /// </summary>
    public interface IRelatedStorageElement : ISchemaElement
    {
    }
}
