using System.Diagnostics.CodeAnalysis;

using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Entity.Mapping
{
    /// <summary>
    /// Represents a transform function used in property mapping
    /// </summary>
    
    public interface ITransformElement: ISchemaElement
    {
        /// <summary>
        /// Identity of the transform, taken from the function attribute.
        /// </summary>
        string FunctionName { get; }
    }
}
