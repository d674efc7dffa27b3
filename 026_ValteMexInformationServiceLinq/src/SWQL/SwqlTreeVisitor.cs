/*
 * Base visitor for SWQL trees that combines clause visits with LINQ expression rewriting. Clause
 * visits pass a select's children through their Accept methods with this visitor, assign each
 * result back onto the same node and return that node, so a subclass's overrides take effect in
 * the tree. Expression visits inherit ExpressionVisitor and add a VisitBinary rewrite of boolean
 * member tests and of equality between object constructions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using ValteMex.InformationService.Linq.ExpressionDefinition;
namespace ValteMex.InformationService.Linq.SWQL;

public class SwqlTreeVisitor : ExpressionVisitor
{
	/// <summary>
	/// Children are visited in this order: columns, FROM, GROUP BY, join, ORDER BY, WHERE, row
	/// window. Subclasses that collect state from nested selects, such as OrderByReordering,
	/// therefore see FROM before ORDER BY.
	/// </summary>
	public virtual Clause VisitSelect(SelectClause selectNode)
	{
		if (selectNode.Columns != null)
		{
			selectNode.Columns = selectNode.Columns.Accept(this);
		}
		if (selectNode.From != null)
		{
			selectNode.From = selectNode.From.Accept(this);
		}
		if (selectNode.GroupBy != null)
		{
			selectNode.GroupBy = selectNode.GroupBy.Accept(this);
		}
		if (selectNode.Join != null)
		{
			selectNode.Join = ((Clause)selectNode.Join).Accept<JoinClause>(this);
		}
		if (selectNode.OrderBy != null)
		{
			selectNode.OrderBy = selectNode.OrderBy.Accept(this);
		}
		if (selectNode.Where != null)
		{
			selectNode.Where = ((Clause)selectNode.Where).Accept<WhereClause>(this);
		}
		if (selectNode.WithRows != null)
		{
			selectNode.WithRows = ((Clause)selectNode.WithRows).Accept<WithRowsClause>(this);
		}
		return selectNode;
	}

	/// <summary>
	/// Each column is visited for its effect on the column itself; the same collection instance is
	/// returned.
	/// </summary>
	public virtual ReadOnlyCollection<ColumnsClause> VisitColumns(ReadOnlyCollection<ColumnsClause> columnsNode)
	{
		foreach (ColumnsClause clause in columnsNode)
		{
			clause.Accept(this);
		}
		return columnsNode;
	}

	public virtual Clause VisitColumn(ColumnsClause columnNode)
	{
		if (columnNode.Expression != null)
		{
			columnNode.Expression = columnNode.Expression.Accept(this);
		}
		return columnNode;
	}

	public virtual Clause VisitSourceEntity(SourceClause sourceNode)
	{
		return sourceNode;
	}

	public virtual Clause VisitWhere(WhereClause whereNode)
	{
		if (whereNode.Condition != null)
		{
			whereNode.Condition = whereNode.Condition.Accept(this);
		}
		return whereNode;
	}

	public virtual Clause VisitJoin(JoinClause joinNode)
	{
		// There are no null checks here, so a join must have both a target and a condition.
		joinNode.Join = joinNode.Join.Accept(this);
		joinNode.Condition = joinNode.Condition.Accept(this);
		return joinNode;
	}

	public virtual Clause VisitWithRows(WithRowsClause withRowsNode)
	{
		return withRowsNode;
	}

	public virtual ReadOnlyCollection<GroupByClause> VisitGroupBy(ReadOnlyCollection<GroupByClause> groupByNode)
	{
		if (groupByNode != null && groupByNode.Count > 0)
		{
			foreach (GroupByClause clause in groupByNode)
			{
				clause.GroupBy = clause.GroupBy.Accept(this);
			}
		}
		return groupByNode;
	}

	public virtual ReadOnlyCollection<OrderByClause> VisitOrderBys(ReadOnlyCollection<OrderByClause> orderByNode)
	{
		if (orderByNode != null && orderByNode.Count > 0)
		{
			foreach (OrderByClause clause in orderByNode)
			{
				clause.Accept(this);
			}
		}
		return orderByNode;
	}

	public virtual Clause VisitOrderBy(OrderByClause orderBy)
	{
		if (orderBy.Expr != null)
		{
			orderBy.Expr = orderBy.Expr.Accept(this);
		}
		return orderBy;
	}

	private static List<Expression> GetMembers(Expression expression)
	{
		// For new T(a, b) the members are the constructor arguments; for an initializer, only
		// MemberAssignment bindings count, in their written order.
		if (expression is NewExpression newExpression)
		{
			return newExpression.Arguments.ToList();
		}
		if (expression is MemberInitExpression memberInitExpression)
		{
			return memberInitExpression.Bindings.OfType<MemberAssignment>().Select((MemberAssignment i) => i.Expression).ToList();
		}
		throw new Exception("Invalid expression type");
	}

	protected override Expression VisitBinary(BinaryExpression node)
	{
		// A bare member operand of && or || becomes an explicit comparison with true. When both
		// sides are member accesses, both are rewritten.
		if ((node.NodeType == ExpressionType.AndAlso || node.NodeType == ExpressionType.OrElse) && node.Left.NodeType == ExpressionType.MemberAccess)
		{
			return CreateBinaryExpressionForSingleProperty(node, leftSide: true);
		}
		if ((node.NodeType == ExpressionType.AndAlso || node.NodeType == ExpressionType.OrElse) && node.Right.NodeType == ExpressionType.MemberAccess)
		{
			return CreateBinaryExpressionForSingleProperty(node, leftSide: false);
		}
		// new { A = x, B = y } == new { A = 1, B = 2 } becomes x == 1 && y == 2, and != becomes x
		// != 1 || y != 2. Members pair by position, so both sides must list them in the same
		// order.
		if ((node.NodeType == ExpressionType.Equal || node.NodeType == ExpressionType.NotEqual) && (node.Left.NodeType == ExpressionType.New || node.Left.NodeType == ExpressionType.MemberInit) && (node.Right.NodeType == ExpressionType.New || node.Right.NodeType == ExpressionType.MemberInit))
		{
			List<Expression> leftMembers = GetMembers(node.Left);
			List<Expression> rightMembers = GetMembers(node.Right);
			if (!leftMembers.Any() || !rightMembers.Any())
			{
				throw new Exception("Empty structures are not supported");
			}
			if (leftMembers.Count != rightMembers.Count)
			{
				throw new Exception("Left and right expressions have different number of member");
			}
			BinaryExpression binaryExpression = null;
			for (int i = 0; i < leftMembers.Count; i++)
			{
				BinaryExpression memberComparison = ((node.NodeType != ExpressionType.Equal) ? Expression.NotEqual(leftMembers[i], rightMembers[i]) : Expression.Equal(leftMembers[i], rightMembers[i]));
				if (binaryExpression == null)
				{
					binaryExpression = memberComparison;
					continue;
				}
				binaryExpression = ((node.NodeType != ExpressionType.Equal) ? Expression.OrElse(binaryExpression, memberComparison) : Expression.AndAlso(binaryExpression, memberComparison));
			}
			// The combined expression goes to the base visitor, so each member comparison is
			// visited in turn.
			return base.VisitBinary(binaryExpression);
		}
		return base.VisitBinary(node);
	}

	private Expression CreateBinaryExpressionForSingleProperty(BinaryExpression node, bool leftSide)
	{
		Expression expression = (leftSide ? node.Left : node.Right);
		Expression operand = expression;
		// For x.Flag.Value on a nullable property, the test is made on x.Flag itself and compared
		// with true converted to the nullable type.
		if (expression is MemberExpression { Expression: var valueTarget } memberExpression && valueTarget.NodeType == ExpressionType.MemberAccess && memberExpression.Member.Name == "Value")
		{
			operand = memberExpression.Expression;
		}
		// The operand must be a property access, because its type drives the conversion; x.Enabled
		// && x.Visible becomes (x.Enabled == true) && (x.Visible == true).
		Type propertyType = (((operand as MemberExpression).Member as PropertyInfo)).PropertyType;
		BinaryExpression left = Expression.Equal(operand, Expression.Convert(Expression.Constant(true), propertyType));
		if (leftSide)
		{
			BinaryExpression binary = Expression.MakeBinary(node.NodeType, left, node.Right);
			// When both sides are member accesses, the right side is rewritten too by recursing
			// with leftSide false.
			if (node.Right.NodeType == ExpressionType.MemberAccess)
			{
				return CreateBinaryExpressionForSingleProperty(binary, leftSide: false);
			}
			return base.VisitBinary(binary);
		}
		return base.VisitBinary(Expression.MakeBinary(node.NodeType, node.Left, left));
	}

	public virtual Expression VisitColumnExpr(ColumnExpression column)
	{
		return column;
	}

	public virtual Expression VisitQuery(QueryExpression query)
	{
		// The projection is stored back into the shared tree. A new QueryExpression is returned
		// only when the projection changed, so callers can detect a change by reference.
		Expression body = query.Tree.Projection.Accept(this);
		if (body != query.Tree.Projection)
		{
			query.Tree.Projection = body;
			return new QueryExpression(query.Tree);
		}
		return query;
	}
}
