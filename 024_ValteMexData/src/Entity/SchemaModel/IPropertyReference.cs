using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Reference to a specific property from a specific entity type, which can be used to uniquely idenfity that entity type's property
    /// </summary>
    public interface IPropertyReference: ISchemaElement
    {
        /// <summary>
        /// Name of the entity type that declares the property.
        /// </summary>
        string EntityType { get; }
        /// <summary>
        /// Resolved property.
        /// </summary>
        IProperty Property { get; }
    }
}
