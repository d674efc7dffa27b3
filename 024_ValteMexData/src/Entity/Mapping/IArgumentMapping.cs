using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Entity.Mapping
{
    /// <summary>
    /// Maps function query argument to a property
    /// </summary>
    public interface IArgumentMapping: ISchemaElement
    {
        /// <summary>
        /// Name of the query argument that the mapping reads.
        /// </summary>
        string Source { get; }
        /// <summary>
        /// Name of the property that receives the argument value.
        /// </summary>
        string Destination { get; }
    }
}
