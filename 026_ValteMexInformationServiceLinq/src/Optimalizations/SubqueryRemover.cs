using System.Collections.Generic;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.ExpressionDefinition;
using ValteMex.InformationService.Linq.SWQL;
namespace ValteMex.InformationService.Linq.Optimalizations;

/// <summary>
/// Takes the given selects out of a tree: each is replaced by its own source, and a column that
/// read one of them (by alias and name) is replaced by the expression that select gave it.
/// </summary>
internal class SubqueryRemover : SwqlTreeVisitor
{
	private readonly HashSet<SelectClause> selectsToRemove;
	private readonly Dictionary<string, Dictionary<string, Expression>> map = new Dictionary<string, Dictionary<string, Expression>>();

	internal SubqueryRemover(IEnumerable<SelectClause> selectsToRemove)
	{
		this.selectsToRemove = new HashSet<SelectClause>(selectsToRemove);
		foreach (SelectClause select in this.selectsToRemove)
		{
			var columns = new Dictionary<string, Expression>();
			foreach (ColumnsClause column in select.Columns)
			{
				if (!columns.ContainsKey(column.Name))
				{
					columns.Add(column.Name, column.Expression);
				}
			}
			map[select.Alias] = columns;
		}
	}

	public override Clause VisitSelect(SelectClause select)
	{
		if (selectsToRemove.Contains(select))
		{
			return select.From.Accept(this);
		}
		return base.VisitSelect(select);
	}

	public override Expression VisitColumnExpr(ColumnExpression column)
	{
		if (column.TableAlias != null && map.TryGetValue(column.TableAlias, out var columns) && columns.TryGetValue(column.Name, out var expression))
		{
			expression = expression.Accept(this);
			// The outer column keeps its own aggregate and output alias over the inner source.
			if (expression is ColumnExpression inner)
			{
				return new ColumnExpression(column.Type, inner.TableAlias, column.ColumnAlias, inner.Name, column.Ordinal)
				{
					NavigationPath = inner.NavigationPath,
					Aggregate = column.Aggregate,
					ResultType = column.ResultType
				};
			}
			return expression;
		}
		return column;
	}
}
