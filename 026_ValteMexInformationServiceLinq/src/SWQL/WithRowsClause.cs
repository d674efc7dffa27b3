/*
 * Holds row window bounds; the base visitor passes this clause through unchanged.
 */
using System.Linq.Expressions;

namespace ValteMex.InformationService.Linq.SWQL;

public class WithRowsClause : Clause
{
	public int From { get; set; }

	public int To { get; set; }

	public WithRowsClause()
		: base(ClauseType.WithRows)
	{
	}
}
