using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Processor
{
	/// <summary>
	/// Recursive visitor to factorize the entities of a woven expression to group them together based
	/// on common characteristics, e.g.:
	/// (n.IPAddress = '127.0.0.1' AND n.Status = 1) OR n.Location LIKE '%Devel%' =>
	/// [ (n.IPAddress = '127.0.0.1', n.Location LIKE '%Devel%'), (n.Status = 1, n.Location LIKE '%Devel%') ]
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Visitor with a lot of visit functions to cover entire AST.")]
	abstract class ExpressionFactorizer<TFactorId>
	{
		protected abstract bool TryGetFactorIdFor(EntityExpression entityExpression, out TFactorId factorId);

		protected abstract bool TryGetFactorIdFor(SelectStatement selectStatement, out TFactorId factorId);

		protected abstract bool IsFunctionFactorizableWithFactorId(string functionName, TFactorId factorIdOfArgumentExpressions);

		protected abstract bool SkipAggregateArgumentExpression(AggregateExpression aggregateExpression);

		protected ExpressionFactorizer(IEqualityComparer<TFactorId> factorIdComparer)
		{
			// A null comparer falls back to the default equality for the factor id type.
			FactorSubExpressions = new Dictionary<TFactorId, List<SwqlExpression>>(factorIdComparer ?? EqualityComparer<TFactorId>.Default);
		}

		/// <remarks>
		/// Implementation of interface IEnumerable<Tuple<IEnumerable<SwqlExpression>, IEnumerable<TFactorId>>> would be
		/// natural way to express the factorization result, but for simplicity it is a dictionary.
		/// </remarks>
		public Dictionary<TFactorId, List<SwqlExpression>> FactorSubExpressions
		{
			get;
		}

		public void Factorize(SwqlExpression expression)
		{
			ArgumentCheck.NotNull(expression, "expression");

			// A new visitor per call resets the scope state, but results accumulate in
			// FactorSubExpressions across calls.
			var visitor = new FactorizationVisitor(this);
			visitor.Process(expression);
		}

		internal class FactorizationVisitor : DefaultSwqlExpressionVisitor
		{
			private struct FactorLabeledExpression
			{
				public readonly SwqlExpression Expression;
				public readonly TFactorId FactorId;

				public FactorLabeledExpression(SwqlExpression expression, TFactorId factorId)
				{
					Expression = expression;
					FactorId = factorId;
				}
			}

			private class FactorizationScope
			{
				public bool IsFactorizable { get; set; } = true;

				public List<FactorLabeledExpression> FactorLabeledSubExpressions { get; } = new List<FactorLabeledExpression>();
			}

			readonly ExpressionFactorizer<TFactorId> factorizer;

			FactorizationScope currentScope;

			public FactorizationVisitor(ExpressionFactorizer<TFactorId> factorizer)
			{
				this.factorizer = factorizer;
			}

			public void Process(SwqlExpression expression)
			{
				FactorizationScope newScope = NewFactorizationScope(e => e.Accept(this), expression);
				FinishFactorizationScope(newScope);
			}

			FactorizationScope NewFactorizationScope<TExpression>(Action<TExpression> action, TExpression expression) where TExpression : SwqlExpression
			{
				// Scopes nest with the expression tree; the previous scope is restored in finally
				// so the parent scope stays correct even on an exception.
				var oldScope = currentScope;

				try
				{
					currentScope = new FactorizationScope();
					action(expression);
					return currentScope;
				}
				finally
				{
					currentScope = oldScope;
				}
			}

			void ProcessFactorizationScope(FactorizationScope scope, SwqlExpression scopeExpression, Predicate<TFactorId> isFactorizableWithFactorId = null)
			{
				var subFactors = BuildSubFactors(scope);
				// A scope whose children all share one factor id is added to the parent as a
				// single labelled expression; with several ids, or a non-factorizable child, each
				// group is recorded on its own and the parent is marked non-factorizable.
				if (scope.IsFactorizable)
				{
					subFactors.IfSingleOtherwiseForAll(
						subFactor =>
						{
							if (isFactorizableWithFactorId?.Invoke(subFactor.Key) ?? true)
							{
								var result = new FactorLabeledExpression(scopeExpression, subFactor.Key);
								currentScope.FactorLabeledSubExpressions.Add(result);
							}
							else
							{
								// Special case for CASE and Function visitors when argument can by factorized to more than one factor by not all of the sub-factors can
								// actually produce valid factorization even as part of CASE or function.
								currentScope.IsFactorizable = false;
								// The rejected group is recorded directly, since it cannot become
								// part of the enclosing function or CASE.
								AddFactorSubExpressions(subFactor);
							}
						},
						subfactor =>
						{
							currentScope.IsFactorizable = false;
							AddFactorSubExpressions(subfactor);
						});
				}
				else
				{
					subFactors.ForEach(subfactor =>
					{
						currentScope.IsFactorizable = false;
						AddFactorSubExpressions(subfactor);
					});
				}
			}

			void FinishFactorizationScope(FactorizationScope scope)
			{
				// At the top level, or under an aggregate, whatever labels are left are grouped
				// and recorded as they are.
				BuildSubFactors(scope).ForEach(AddFactorSubExpressions);
			}

			void AddFactorSubExpressions(IGrouping<TFactorId, SwqlExpression> subFactor)
			{
				// Several groups may map to the same key, so the lists are appended to, not
				// replaced.
				if (!factorizer.FactorSubExpressions.TryGetValue(subFactor.Key, out List<SwqlExpression> factorSubExpressions))
				{
					factorSubExpressions = new List<SwqlExpression>();
					factorizer.FactorSubExpressions.Add(subFactor.Key, factorSubExpressions);
				}
				factorSubExpressions.AddRange(subFactor); // factorSubExpressions is never null because IGrouping<> can't be null
			}

			static IEnumerable<IGrouping<TFactorId, SwqlExpression>> BuildSubFactors(FactorizationScope scope)
			{
				return scope.FactorLabeledSubExpressions.GroupBy(fse => fse.FactorId, fse => fse.Expression);
			}

			#region SwqlExpressionVisitor Members/Overrides

			internal override void Visit(EntityExpression entity)
			{
				if (factorizer.TryGetFactorIdFor(entity, out TFactorId factorId))
				{
					var subExpression = new FactorLabeledExpression(entity, factorId);
					currentScope.FactorLabeledSubExpressions.Add(subExpression);
				}
				else
				{
					// An entity with no factor id makes the whole enclosing expression
					// non-factorizable.
					currentScope.IsFactorizable = false;
				}
			}

			internal override void Visit(BinaryExpression binary)
			{
				FactorizationScope scope = NewFactorizationScope(base.Visit, binary);
				ProcessFactorizationScope(scope, binary);
			}

			internal override void Visit(UnaryExpression unary)
			{
				FactorizationScope scope = NewFactorizationScope(base.Visit, unary);
				ProcessFactorizationScope(scope, unary);
			}

			internal override void Visit(FunctionCallExpression functionExpression)
			{
				FactorizationScope scope = NewFactorizationScope(base.Visit, functionExpression);
				ProcessFactorizationScope(scope, functionExpression, factorId => factorizer.IsFunctionFactorizableWithFactorId(functionExpression.FunctionName, factorId));
			}

			internal override void Visit(SearchedCaseExpression searchedCaseExpression)
			{
				FactorizationScope scope = NewFactorizationScope(base.Visit, searchedCaseExpression);
				ProcessFactorizationScope(scope, searchedCaseExpression);
			}

			internal override void Visit(SimpleCaseExpression simpleCaseExpression)
			{
				FactorizationScope scope = NewFactorizationScope(base.Visit, simpleCaseExpression);
				ProcessFactorizationScope(scope, simpleCaseExpression);
			}

			internal override void Visit(AggregateExpression aggregateExpression)
			{
				// When skipped, the aggregate adds nothing to the enclosing scope, which stays
				// factorizable.
				if (factorizer.SkipAggregateArgumentExpression(aggregateExpression))
				{
					// E.g. COUNT(*) may be seen as factorizable to more than one factor, but it isn't really (can be SELECT's factorizable only)
					return;
				}
				// As expected, aggregates are not factorizable further. Any expression that contains
				// an aggregate is treated as one factorized expression.
				FactorizationScope scope = NewFactorizationScope(base.Visit, aggregateExpression);
				// The aggregate's arguments are recorded here and are never raised into the
				// enclosing scope.
				FinishFactorizationScope(scope);
			}

			internal override void Visit(SelectStatement statement)
			{
				// Subqueries are not descended into; they are labelled as a whole or block
				// factorization of the enclosing expression.
				if (factorizer.TryGetFactorIdFor(statement, out TFactorId factorId))
				{
					var subExpression = new FactorLabeledExpression(statement, factorId);
					currentScope.FactorLabeledSubExpressions.Add(subExpression);
				}
				else
				{
					currentScope.IsFactorizable = false;
				}
			}

			#endregion
		}
	}
}
