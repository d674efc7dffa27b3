namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Represents a property inherited from a base entity type
    /// </summary>
    public interface IInheritedProperty: IProperty
    {
        /// <summary>
        /// Gets the property as declared on the base type
        /// </summary>
        IProperty OriginalProperty { get; }
    }
}
