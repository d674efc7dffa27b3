/*
 * Removes pass-through subqueries bottom-up. The base traversal handles nested selects first, then
 * each select gathers simple subqueries reachable from its FROM and passes them to
 * SubqueryRemover. A directly nested select without a join is also absorbed when the outer select
 * is not a count or any query, and its WHERE and GROUP BY are merged into the outer select.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.ExpressionDefinition;
using ValteMex.InformationService.Linq.SWQL;
namespace ValteMex.InformationService.Linq.Optimalizations;

internal class RedundantSubqueryRemover : SwqlTreeVisitor
{
	/// <summary>
	/// Collects redundant selects without descending into them, since its VisitSelect returns each
	/// one unvisited; returns null when it finds none.
	/// </summary>
	private class RedundantSubqueryGatherer : SwqlTreeVisitor
	{
		private List<SelectClause> redundant;

		internal IEnumerable<SelectClause> Gather(Clause source)
		{
			source.Accept(this);
			return redundant;
		}

		public override Clause VisitSelect(SelectClause select)
		{
			if (IsRedudantSubquery(select))
			{
				if (redundant == null)
				{
					redundant = new List<SelectClause>();
				}
				redundant.Add(select);
			}
			return select;
		}
	}

	public override Clause VisitSelect(SelectClause select)
	{
		select = (SelectClause)base.VisitSelect(select);
		IEnumerable<SelectClause> enumerable = new RedundantSubqueryGatherer().Gather(select.From);
		if (enumerable != null)
		{
			select = ((Clause)select).Accept<SelectClause>(new SubqueryRemover(enumerable));
		}
		// Unlike a redundant subquery, this one may still filter or group, as long as it only
		// forwards plain columns and the two levels do not both group.
		if (select.From is SelectClause { Join: null } selectClause && !select.Count && !select.Any && HasSimpleProjection(selectClause) && !BothHasGroupBy(select, selectClause))
		{
			select = ((Clause)select).Accept<SelectClause>(new SubqueryRemover(new SelectClause[] { selectClause }));
			WhereClause startWhere = select.Where;
			if (selectClause.Where != null)
			{
				if (startWhere != null)
				{
					// The outer WhereClause is changed in place to inner AND outer, so the
					// reference check below sees no change from it.
					startWhere.Condition = Expression.And(selectClause.Where.Condition, startWhere.Condition);
				}
				else
				{
					startWhere = new WhereClause
					{
						Condition = selectClause.Where.Condition
					};
				}
			}
			ReadOnlyCollection<GroupByClause> completeGroupBy = select.GroupBy;
			if (selectClause.GroupBy != null && selectClause.GroupBy.Count > 0)
			{
				// A non-empty inner GROUP BY replaces the outer one, which BothHasGroupBy has
				// already shown to be null or empty.
				completeGroupBy = selectClause.GroupBy;
			}
			if (startWhere != select.Where || completeGroupBy != select.GroupBy)
			{
				return new SelectClause
				{
					Type = select.Type,
					Alias = select.Alias,
					Top = select.Top,
					Columns = select.Columns,
					Count = select.Count,
					Any = select.Any,
					From = select.From,
					Where = startWhere,
					OrderBy = select.OrderBy,
					GroupBy = completeGroupBy,
					Projection = select.Projection,
					WithRows = select.WithRows,
					WithLimitation = select.WithLimitation,
					Join = select.Join,
					AsLeftJoin = select.AsLeftJoin,
					Distinct = select.Distinct,
					ResultType = select.ResultType
				};
			}
		}
		return select;
	}

	private bool BothHasGroupBy(SelectClause select, SelectClause fromSelect)
	{
		if (select.GroupBy != null && select.GroupBy.Count > 0 && fromSelect.GroupBy != null)
		{
			return fromSelect.GroupBy.Count > 0;
		}
		return false;
	}

	private static bool IsRedudantSubquery(SelectClause select)
	{
		if (!HasSimpleProjection(select) || select.Where != null || select.Join != null || (select.OrderBy != null && select.OrderBy.Count > 0))
		{
			return false;
		}
		if (select.GroupBy != null)
		{
			return select.GroupBy.Count == 0;
		}
		return true;
	}

	/// <summary>
	/// Plain means an unaggregated ColumnExpression projected under its own Name, with ColumnAlias
	/// empty or equal ignoring case: alias name on column Name passes, while alias Label fails. An
	/// empty column list passes.
	/// </summary>
	private static bool HasSimpleProjection(SelectClause select)
	{
		if (select.Distinct || select.Count || select.Any || select.Top.HasValue || select.WithRows != null || select.WithLimitation.HasValue)
		{
			return false;
		}
		foreach (ColumnsClause column in select.Columns)
		{
			if (!(column.Expression is ColumnExpression columnExpression) || column.Name != columnExpression.Name || (!string.IsNullOrEmpty(columnExpression.ColumnAlias) && !columnExpression.Name.Equals(columnExpression.ColumnAlias, StringComparison.OrdinalIgnoreCase)) || columnExpression.Aggregate != AggregateTypes.None)
			{
				return false;
			}
		}
		return true;
	}
}
