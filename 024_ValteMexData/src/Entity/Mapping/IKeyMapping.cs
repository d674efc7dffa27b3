using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Entity.Mapping
{
    /// <summary>
    /// Represents a key mapping
    /// </summary>
    /// <remarks>
    /// Key mappings are not required for properties that form the entity type keys (either stated explicitly in the keys element or
    /// stated using the IsKey=true attribute) since in this case the name of the store property should match that of the entity type property.
    /// </remarks>
    public interface IKeyMapping: ISchemaElement
    {
        ///<summary>
        ///Gets the entity type key name
        ///</summary>
        string Source { get; }

        /// <summary>
        /// Gets the name of the corresponding storage type property
        /// </summary>
        string Destination { get; }
    }
}
