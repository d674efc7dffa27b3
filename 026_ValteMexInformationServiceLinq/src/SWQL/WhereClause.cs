/*
 * Holds a WHERE condition as an expression that visitors may replace.
 */
using System.Linq.Expressions;

namespace ValteMex.InformationService.Linq.SWQL;

public class WhereClause : Clause
{
	public Expression Condition { get; set; }

	public WhereClause()
		: base(ClauseType.Where)
	{
	}
}
