namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// A schema element that is a type (storage entity, relationship), named by its full name.
    /// </summary>
    public interface ISchemaType : ISchemaElement
    {
    }
}
