using System.Collections.Generic;

namespace ValteMex.Data.SWQL
{
    /// <summary>
    /// Sources and joins of the FROM clause. Aliases declared here are what the lookup methods
    /// below resolve.
    /// </summary>
    public interface IFromClause : ISwqlExpression
    {
        IEnumerable<IJoinClause> Joins { get; }

        IEnumerable<ISourceExpression> Sources { get; }


        /// <summary>
        /// Gets the entity for given alias.
        /// </summary>
        /// <param name="alias">The alias.</param>
        /// <param name="entityType">Entity type</param>
        bool GetEntityForAlias(string alias, out string entityType);

        /// <summary>
        /// Gets the source (table or subquery) for alias.
        /// </summary>
        /// <param name="alias">The alias of the source.</param>
        /// <returns>An ISourceExpression or <c>null</c> if the alias is not found.</returns>
        ISourceExpression GetSourceForAlias(string alias);
    }
}
