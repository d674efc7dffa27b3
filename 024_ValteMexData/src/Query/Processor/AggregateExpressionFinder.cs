/*
 * Walks one expression tree and reports, through caller-supplied callbacks, aggregate expressions,
 * entity expressions outside aggregates and, optionally, Grouping function calls. Each visited
 * node of the tracked kinds becomes current for the duration of its visit while the previous
 * current node is pushed onto a stack. An aggregate callback can therefore call PeekParent to see
 * the expression enclosing the aggregate. Nested select statements other than the scope are
 * entered but not descended, and neither are aggregate or entity nodes. ContainsAggregates reuses
 * the same walk with callbacks that only set a flag.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
	internal class AggregateExpressionFinder : DefaultSwqlExpressionVisitor
	{
		/// <summary>
		/// Receives the finder itself so the callback can call PeekParent while the aggregate is
		/// still current.
		/// </summary>
		private readonly Action<AggregateExpressionFinder, AggregateExpression> includeAggregate;
		private readonly Action<EntityExpression> includeNonAggregateEntity;
		private readonly Action<FunctionCallExpression> includeGroupingFunction;
		/// <summary>
		/// Holds the ancestors of currentExpression; its top is the parent of the node being
		/// visited.
		/// </summary>
		private readonly Stack<SwqlExpression> expressionStack = new Stack<SwqlExpression>();
	    
		private SwqlExpression currentExpression;
		/// <summary>
		/// Null when the scope is not a SelectStatement, in which case no select statement met
		/// during the walk is descended.
		/// </summary>
		private readonly SelectStatement scopeStatement;

	    private AggregateExpressionFinder(
			SelectStatement scopeStatement, 
			Action<AggregateExpressionFinder, AggregateExpression> includeAggregate, 
			Action<EntityExpression> includeNonAggregateEntity, 
			Action<FunctionCallExpression> includeGroupingFunction)
	    {
            this.scopeStatement = scopeStatement;
            this.includeAggregate = includeAggregate;
			this.includeNonAggregateEntity = includeNonAggregateEntity;
			this.includeGroupingFunction = includeGroupingFunction;
	    }

		/// <summary>
		/// Example: visiting statement S, then column C, then aggregate A stores S and C on the
		/// stack while A is current, so this returns C. Stack.Peek throws on an empty stack, which
		/// is the case while only the root is current.
		/// </summary>
		public SwqlExpression PeekParent()
		{
			return expressionStack.Peek();
		}

		internal static void FindAggregates(SwqlExpression scope, Action<AggregateExpressionFinder, AggregateExpression> includeAggregate, Action<EntityExpression> includeNonAggregateEntity, Action<FunctionCallExpression> includeGroupingFunction)
		{
			var visitor = new AggregateExpressionFinder(scope as SelectStatement, includeAggregate, includeNonAggregateEntity, includeGroupingFunction);
			scope.Accept(visitor);
		}

		internal static bool ContainsAggregates(SwqlExpression scope)
		{
		    return ContainsAggregates(scope, includeGroupingFunctions: true);
		}

        internal static bool ContainsAggregates(SwqlExpression scope, bool includeGroupingFunctions)
	    {
            var aggregateExists = false;
            Action<AggregateExpressionFinder, AggregateExpression> callback = (f, aggregate) => { aggregateExists = true; };
	        // With grouping functions excluded, the callback is null, so Grouping(...) is visited
	        // as an ordinary function and only aggregates inside its arguments set the flag.
	        Action<FunctionCallExpression> groupingFunctionExists = includeGroupingFunctions ? func => { aggregateExists = true; } : (Action<FunctionCallExpression>)null;
	        var visitor = new AggregateExpressionFinder(scope as SelectStatement, callback, null, groupingFunctionExists);
			scope.Accept(visitor);

			return aggregateExists;
	    }

	    internal override void Visit(AggregateExpression aggregateExpression)
		{
			try
			{
				PushExpression(aggregateExpression);
				// The aggregate's operands are not visited, so aggregates nested inside another
				// aggregate are never reported.
				includeAggregate?.Invoke(this, aggregateExpression);
			}
			finally
			{
				PopExpression();
			}
		}

		internal override void Visit(EntityExpression entityExpression)
		{
            // There is no base call, so the entity's subexpressions are not walked. Entities
            // inside aggregates never reach this callback because aggregates are not descended.
            includeNonAggregateEntity?.Invoke(entityExpression);
        }

        internal override void Visit(SelectStatement statement)
		{
			try
			{
				PushExpression(statement);
                // Any select other than the scope, such as a subquery, stops here, so nothing
                // inside it is reported; the finally block still pops the push above.
                if (!ReferenceEquals(statement, scopeStatement))
                    return;
				base.Visit(statement);
			}
			finally
			{
				PopExpression();
			}
		}

		internal override void Visit(BinaryExpression binary)
		{
			try
			{
				PushExpression(binary);
				base.Visit(binary);
			}
			finally
			{
				PopExpression();
			}
		}

		internal override void Visit(ColumnExpression columnExpression)
		{
			try
			{
				PushExpression(columnExpression);
				base.Visit(columnExpression);
			}
			finally
			{
				PopExpression();
			}
		}

		internal override void Visit(FunctionCallExpression function)
		{
			try
			{
				PushExpression(function);
				// The name match ignores case. A matched Grouping call is reported and its
				// arguments are not visited.
				if (includeGroupingFunction != null && function.FunctionName.Equals("Grouping", StringComparison.OrdinalIgnoreCase))
				{
					includeGroupingFunction(function);
					return;
				}
				base.Visit(function);
			}
			finally
			{
				PopExpression();
			}
		}

		internal override void Visit(ExpressionListExpression expressionList)
		{
			try
			{
				PushExpression(expressionList);
				base.Visit(expressionList);
			}
			finally
			{
				PopExpression();
			}
		}

		internal override void Visit(OrderByColumn sortColumn)
		{
			try
			{
				PushExpression(sortColumn);
				base.Visit(sortColumn);
			}
			finally
			{
				PopExpression();
			}
		}

		internal override void Visit(SearchedCaseExpression searchedCaseExpression)
		{
			try
			{
				PushExpression(searchedCaseExpression);
				base.Visit(searchedCaseExpression);
			}
			finally
			{
				PopExpression();
			}
		}

		internal override void Visit(SimpleCaseExpression simpleCaseExpression)
		{
			try
			{
				PushExpression(simpleCaseExpression);
				base.Visit(simpleCaseExpression);
			}
			finally
			{
				PopExpression();
			}
		}

		internal override void Visit(UnaryExpression unary)
		{
			try
			{
				PushExpression(unary);
				base.Visit(unary);
			}
			finally
			{
				PopExpression();
			}
		}

		private void PopExpression()
		{
			// An empty stack leaves currentExpression as it is, so after the root finishes, the
			// root stays current instead of reverting to null.
			if (expressionStack.Count > 0)
				currentExpression = expressionStack.Pop();
		}

		private void PushExpression(SwqlExpression expression)
		{
			// The first push, made while nothing is current, stores nothing, so the root has no
			// parent entry on the stack.
			if (currentExpression != null)
				expressionStack.Push(currentExpression);
			currentExpression = expression;
		}
	}
}
