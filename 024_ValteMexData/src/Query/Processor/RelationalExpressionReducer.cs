namespace ValteMex.Data.Query.Processor {
	using System;
	using System.Diagnostics.CodeAnalysis;
	using SWQL;
	using SWQL.AST;
	using Swql;
	using Entity.SchemaModel;

	/// <summary> This class dupicates the tree without expressions that are not targets for reduction. </summary>
	internal class RelationalExpressionReducer : ParseTreeDuplicator {
		private readonly Predicate<IProperty> propertyMatch;
		private readonly Predicate<SwqlExpression> valueMatch;
		private readonly Predicate<PropertyRef> propertyRefLimit;
		private readonly Action<PropertyRef> propertyCollector;

		private RelationalExpressionReducer(Predicate<IProperty> propertyMatch, Predicate<SwqlExpression> valueMatch, Predicate<PropertyRef> propertyRefLimit, Action<PropertyRef> propertyCollector) {
			this.propertyMatch = propertyMatch;
			this.valueMatch = valueMatch;
			this.propertyRefLimit = propertyRefLimit;
			this.propertyCollector = propertyCollector;
		}

		/// <summary> Duplicates the tree that relational expression was reduced for, but returns null for remainings that we don't need. </summary>
		/// <param name="expression">The tree we are duplicating and reducing</param>
		/// <param name="propertyMatch">The property we are matching against for reduction.</param>
		/// <param name="valueMatch">The value we are matching against.</param>
		/// <param name="propertyRefLimit">The property to limit us to.  If we pass something here, make sure it's in the same alias scope as propertyMatch parameter.</param>
		/// <param name="propertyCollector">An action to call on each match as it is hit so the caller can collect information on what property was hit for error-handling/tracing reasons</param>
		public static SwqlExpression Reduce(SwqlExpression expression, Predicate<IProperty> propertyMatch, Predicate<SwqlExpression> valueMatch, Predicate<PropertyRef> propertyRefLimit, Action<PropertyRef> propertyCollector) {
			if (expression == null) {
				throw new ArgumentNullException("expression");
			}
			if (propertyMatch == null) {
				throw new ArgumentNullException("propertyMatch");
			}
			if (valueMatch == null) {
				throw new ArgumentNullException("valueMatch");
			}
			var reducer = new RelationalExpressionReducer(propertyMatch, valueMatch, propertyRefLimit, propertyCollector);
			return expression.Accept<SwqlExpression>(reducer);
		}

		internal override SwqlExpression Visit(UnaryExpression unary) {
			// The cast assumes the base duplicator returns a UnaryExpression for a unary node.
			var result = (UnaryExpression) base.Visit(unary);

			// If we got back a UnaryExpression with a null expression, we pulled
			// out all of its bits.  Return null so its caller knows to ignore
			// it.  If only part of the operand came back, dropping part of a
			// negated condition would narrow it, so drop the whole unary too.
			if (result.Expression == null || result.Expression != unary.Expression) {
				return null;
			}

			return result;
		}

		internal override SwqlExpression Visit(BinaryExpression binary) {
			if (binary.ExpressionKind == ExpressionKind.And || binary.ExpressionKind == ExpressionKind.Or) {
				// Rewrite both left and right.
				var left = binary.Left.Accept<SwqlExpression>(this);
				// Both sides are visited before either result is checked, so propertyCollector
				// sees matches on both sides, even under an Or that is later dropped.
				var right = binary.Right.Accept<SwqlExpression>(this);

				// If they both came back through, return a similar binary expression.
				if (left != null && right != null) {
					// Although we just re-created both Left and Right above, in
					// the case of no rewrites taking place we want to return the
					// original expression.  This preserves reference comparison
					// equality.
					if (left == binary.Left && right == binary.Right) {
						return binary;
					}

					return new BinaryExpression(binary.ExpressionKind, left, right);
				}

				// If we only got back one of an And, return it in place of the binary
				// expression.
				if (left != null && binary.ExpressionKind != ExpressionKind.Or) {
					return left;
				}

				// When left is null this returns right, which may also be null. A null return then
				// drops the whole And.
				if (binary.ExpressionKind != ExpressionKind.Or) {
					return right;
				}

				// Otherwise, for a partial Or, return neither.
				// Returning null to the previous stack signals this state.
				return null;
			}

			// Only comparisons and In/NotIn are kept; any other binary operator (arithmetic, Like
			// and so on) is dropped as a whole, so it never narrows the result.
			if (IsTargetExpressionKind(binary.ExpressionKind) == false) {
				// At this point, we have been tossing some overboard, so we can't just forward along everything.
				return null;
			}

			// If either left or right match our requirements, return the expression, otherwise, nill it.
			if ((IsTarget(binary.Left, out PropertyRef propertyRef) && valueMatch(binary.Right)) || (IsTarget(binary.Right, out propertyRef) && valueMatch(binary.Left))) {
				// For a reversed comparison such as 5 = Prop, propertyRef comes from the
				// right-hand IsTarget call, because the left-hand call set it to null and returned
				// false.
				propertyCollector?.Invoke(propertyRef);
				return binary;
			}

			// At this point, we have been tossing some overboard, so we can't just forward along everything.
			return null;
		}

		/// <summary>
		/// A bare property reference, such as a boolean field used as the whole condition, is kept
		/// when it matches on its own, with no value test.
		/// </summary>
		internal override SwqlExpression Visit(EntityExpression entityExpression) {
			if (IsTarget(entityExpression, out PropertyRef propertyRef)) {
				propertyCollector?.Invoke(propertyRef);
				return entityExpression;
			}

			// At this point, we have been tossing some overboard, so we can't just forward along everything.
			return null;
		}

		/// <summary>
		/// Function calls are never reduced, so a condition such as f(Prop) = 1 drops out here or
		/// through its enclosing comparison.
		/// </summary>
		internal override SwqlExpression Visit(FunctionCallExpression functionCall) {
			// At this point, we have been tossing some overboard, so we can't just forward along everything.
			return null;
		}

		private bool IsTargetExpressionKind(ExpressionKind expressionKind) {
			var kinds = new[] {ExpressionKind.Equal, ExpressionKind.NotEqual, ExpressionKind.GreaterThan, ExpressionKind.LessThan, ExpressionKind.GreaterThanEqual, ExpressionKind.LessThanEqual, ExpressionKind.In, ExpressionKind.NotIn};
			if (Array.IndexOf(kinds, expressionKind) < 0) {
				return false;
			}

			return true;
		}

		private bool IsTarget(SwqlExpression expression, out PropertyRef propertyRef) {
			// We only work with expressions that are properties.
			if (expression.ExpressionKind != ExpressionKind.Entity) {
				propertyRef = null;
				return false;
			}

			propertyRef = ((EntityExpression) expression).PropertyRef;
			if (propertyRef == null) {
				return false;
			}

			if (propertyRefLimit != null && !propertyRefLimit(propertyRef)) {
				return false;
			}

			// A subquery reference is accepted once it passes propertyRefLimit, without going
			// through propertyMatch, since it may carry no Property of its own.
			if (propertyRef is SubQueryPropertyRef) {
				return true;
			}

			var property = propertyRef.Property;
			if (property == null) {
				return false;
			}

			// Inherited properties are unwrapped so that propertyMatch only ever sees the
			// declaring property.
			if (property is InheritedProperty inheritedProperty) {
				property = inheritedProperty.OriginalProperty;
			}

			return propertyMatch(property);
		}
	}
}
