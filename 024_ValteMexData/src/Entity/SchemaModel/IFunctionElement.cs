using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Represents a function that can be exercised by the calling component
    /// </summary>
    public interface IFunctionElement: ISchemaElement
    {
        /// <summary>
        /// Returns CLR type
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// Returns CLR type that this function returns
        /// </summary>
        string ReturnTypeName { get; }

        /// <summary>
        /// Whether the function can be passed through to the provider.
        /// </summary>
        bool SupportsPassthrough { get; }

        /// <summary>
        /// Name of the inverse function.
        /// </summary>
        string Inverse { get; }
    }
}
