using System.Collections.Generic;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Represents a collection IDynamicVerbArgument
    /// </summary>
    public interface IDynamicVerbArguments: ISchemaElement, IEnumerable<IDynamicVerbArgument>
    {
        /// <summary>
        /// Number of arguments
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the arguments
        /// </summary>
        ISchemaElementLookup<IDynamicVerbArgument> Arguments { get; }
    }
}
