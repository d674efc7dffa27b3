using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// An interface representing the result of a CDSL validation. 
    /// </summary>
    public interface ISchemaResolveResult
    {
        /// <summary>
        /// Gets a list of diagnostic messages.
        /// </summary>
        ReadOnlyCollection<SchemaError> Messages { get; }

        /// <summary>
        /// Gets a list of successfully resolved local providers.
        /// </summary>
        IDictionary<string, ISchemaProvider> Providers { get; }

        /// <summary>
        /// Gets the resolved schema.
        /// </summary>
        ISchema Schema { get; }
    }
}
