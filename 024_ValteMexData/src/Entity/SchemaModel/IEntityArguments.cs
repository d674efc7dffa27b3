using System.Collections.Generic;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Represents a collection of IEntityArgument arguments
    /// </summary>
    public interface IEntityArguments: ISchemaElement, IEnumerable<IEntityArgument>
    {
        /// <summary>
        /// Number of arguments
        /// </summary>
        int Count { get; }

        /// <summary>
        /// The collection of arguments
        /// </summary>
        ISchemaElementLookup<IEntityArgument> Arguments { get; }
    }
}
