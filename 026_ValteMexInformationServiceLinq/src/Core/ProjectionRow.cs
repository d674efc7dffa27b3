using System.Collections.Generic;
using System.Linq.Expressions;

namespace ValteMex.InformationService.Linq.Core
{
    /// <summary>
    /// An abstract class, that serves as a predefined interface for classes which projects exected queries into resulting projections.
    /// </summary>
    public abstract class ProjectionRow
    {
        /// <summary>
        /// Gets the value for a property at a given position.
        /// </summary>
        /// <param name="index">The index on which the property is loaded.</param>
        /// <returns>The value for a property at a given position.</returns>
        public abstract object GetValue(int index);

        /// <summary>
        /// Parse the result from a subquery.
        /// </summary>
        /// <typeparam name="T">The anonymous type of a subquery result.</typeparam>
        /// <param name="query">The instance of subquery, represented by an expression lambda.</param>
        /// <returns>An enumerable of result for T type.</returns>
        public abstract IEnumerable<T> ExecuteSubQuery<T>(LambdaExpression query);
    }
}
