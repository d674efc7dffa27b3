using System.Collections.Generic;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Represents a schema element with features
    /// </summary>
    public interface IEntityWithFeatures
    {
        /// <summary>
        /// Enumerates over a list of features that this element has.
        /// </summary>
        /// <remarks>
        /// This can be NULL, in which case Features.Includes returns <em>false</em>.
        /// </remarks>
        IEnumerable<string> Features { get; }
    }
}
