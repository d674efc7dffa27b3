/*
 * Carries the columns and orderings produced by RewriteOrderings as read-only collections. A
 * ReadOnlyCollection argument is kept as the same instance, so callers can detect an unchanged
 * column list by reference; any other sequence is copied.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ValteMex.InformationService.Linq.SWQL;

namespace ValteMex.InformationService.Linq.Optimalizations;

internal class RewritedResults
{
	private ReadOnlyCollection<ColumnsClause> columns;

	private ReadOnlyCollection<OrderByClause> orderings;

	public ReadOnlyCollection<ColumnsClause> Columns => columns;

	public ReadOnlyCollection<OrderByClause> Orderings => orderings;

	public RewritedResults(IEnumerable<ColumnsClause> columns, IEnumerable<OrderByClause> orderings)
	{
		this.columns = columns as ReadOnlyCollection<ColumnsClause>;
		if (this.columns == null)
		{
			this.columns = new List<ColumnsClause>(columns).AsReadOnly();
		}
		this.orderings = orderings as ReadOnlyCollection<OrderByClause>;
		if (this.orderings == null)
		{
			this.orderings = new List<OrderByClause>(orderings).AsReadOnly();
		}
	}
}
