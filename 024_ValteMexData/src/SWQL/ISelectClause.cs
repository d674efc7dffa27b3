/*
 * Select list together with its DISTINCT and TOP settings; TopDefined tells whether Top applies.
 */
using System.Collections.Generic;

namespace ValteMex.Data.SWQL
{
    public interface ISelectClause : ISwqlExpression
    {
        IEnumerable<IColumnExpression> Columns { get; }

        bool Distinct { get; }

        ITopExpression Top { get; }

        bool TopDefined { get; }

        int IndexOf(string name);

        /// <summary>
        /// Try-style lookup: returns whether a column with that alias exists and sets item to it.
        /// </summary>
        bool GetItemWithAlias(string name, out IColumnExpression item);
    }
}
