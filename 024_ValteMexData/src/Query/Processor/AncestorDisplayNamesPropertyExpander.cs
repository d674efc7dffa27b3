using ValteMex.Data.Query.Swql;
using System;
using System.Collections.Generic;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL.AST;
using ValueType = ValteMex.Data.SWQL.ValueType;

namespace ValteMex.Data.Query.Processor
{
	/// <summary>
	/// Visits the <see cref="SelectStatement"/> and its sub queries, replaces AncestorDisplayNames with "DisplayName || '\' || AncestorDisplayNames".
	/// </summary>
	internal class AncestorDisplayNamesPropertyExpander : ParseTreeDuplicator, IPreProcessorStep
	{
		private readonly Schema schema;
		private bool processingSelect;
		private bool processingSource;
		private bool didReplaceProperty;
		private readonly PreProcessorState state;
		private SelectStatement statement;
		private bool processingToArrayFunction;

		internal AncestorDisplayNamesPropertyExpander(PreProcessorState state, Schema schema)
		{
			if(state == null)
			{
				throw new ArgumentNullException("state");
			}
			
			if (schema == null)
			{
				throw new ArgumentNullException("schema");
			}

			this.state = state;
			this.schema = schema;
		}

		public SelectStatement Process(SelectStatement select)
		{
			if (select == null)
			{
				throw new ArgumentNullException("select");
			}
			
			var ret = (SelectStatement)select.Accept(this);
			
			// After replacing ADN with DisplayName || '\' || AncsestorDisplayNames need to re-resolve the query
			if (didReplaceProperty)
			{
				var duplicator = new ParseTreeDuplicatorNoState();
				ret = ret.Accept(duplicator) as SelectStatement;
				state.Restart = true;
			}


			return ret;
		}

		internal override SwqlExpression Visit(SelectStatement statement)
		{
			if (processingSelect)
			{
				// A nested select is expanded by its own instance against its sub-query state, so
				// this instance's statement and flags stay with the outer query; the replacement
				// flag is carried back up so the outer query also restarts.
				var subQueryState = state.SubQueries[statement.Tag];
				var preProcessor = new AncestorDisplayNamesPropertyExpander(subQueryState, schema);
				var select = (SelectStatement) statement.Accept(preProcessor);
				if (preProcessor.didReplaceProperty)
				{
					didReplaceProperty = true;
				}

				return select;
			}

			// Set for the whole outer statement, so any select met below it counts as a sub query.
			processingSelect = true;
			try
			{
				this.statement = statement;
				return base.Visit(statement);
			}
			finally
			{
				processingSelect = false;
			}
		}

		internal override SwqlExpression Visit(SourceExpression sourceExpression)
		{
			try
			{
				// Entity references inside the FROM clause name sources, not properties, so
				// expansion is suppressed while this flag is set.
				processingSource = true;
				return base.Visit(sourceExpression);
			}
			finally
			{
				processingSource = false;
			}
		}

		internal override SwqlExpression Visit(FunctionCallExpression function)
		{
			try
			{
				// Records whether the expansion already sits inside SplitStringToArray, so the
				// concatenation is not wrapped in a second call.
				processingToArrayFunction = function.FunctionName.Equals("SplitStringToArray", StringComparison.InvariantCultureIgnoreCase);
				return base.Visit(function);
			}
			finally
			{
				processingToArrayFunction = false;
			}

		}

		internal override SwqlExpression Visit(EntityExpression entityExpression)
		{
			var expr = base.Visit(entityExpression) as EntityExpression;
			// Expansion applies only to property references outside the source clause whose
			// property name matches AncestorDisplayNames, ignoring case.
			if(!processingSource && expr.PropertyRef != null && expr.PropertyRef.Property != null && expr.PropertyRef.Property.Name.Equals("AncestorDisplayNames",StringComparison.OrdinalIgnoreCase))
			{
				// found an entity which references AncestorDisplayNames property, replace it with "DisplayName" + "\" + + AncestorDisplayNames where the AncestorDisplayName is evaluated on the container entity
				var relationship = expr.PropertyRef.Parent.Entity.HostRelationship;
				// if there is not a host relation then this entity is the root of the tree.
				var args = new List<object>();
				args.Add(new EntityExpression(entityExpression.Entity, "DisplayName"));
				// the entity might not have a parent - but its not a container does not matter if we include the "\" the result will just turn out null (With concat_null_yields_null off).
				if (relationship != null)
				{
					args.Add(SplitStringToArrayFunctionExpression.Separator);
					// Names the parent through the alias and the host relationship target, e.g.
					// alias "N" and target "Node" give "N.Node".
					var target = entityExpression.PropertyRef.Parent.Alias + "." + relationship.Target.PropertyName;
					args.Add(new EntityExpression(target, "AncestorDisplayNames"));
					
				}
				// query in which ADN is found needs to be re-resolved with the replaced properties.
				didReplaceProperty = true;
				return MakeStringConcatExpression(args);
			}

			// Although we don't change the property refs, we need to replace alias names with values that will pass in the plan to properly compute
			// relationships. This will only happen when we are performing an inner join on other providers.
			if (!processingSource && expr.PropertyRef != null && expr.PropertyRef.Property != null && !expr.EntityDefined)
			{
				return new EntityExpression(expr.PropertyRef.Parent.Alias, expr.FullName) { PropertyRef = expr.PropertyRef, NavigationPropertyRef = expr.NavigationPropertyRef, ResultType = expr.ResultType };
			}

			return expr;
		}

		/// <summary>
		/// Joins the parts left to right with Plus; the list always holds at least DisplayName, so
		/// index 0 exists.
		/// </summary>
		private SwqlExpression MakeStringConcatExpression(IList<object> expressions)
		{
			var exp = MakeStringExpression(expressions[0]);
			for (var x = 1; x < expressions.Count; x++)
			{
				exp = new BinaryExpression(ExpressionKind.Plus, exp, MakeStringExpression(expressions[x]));
			}
			if (!processingToArrayFunction)
			{
				// Appends an empty string constant before wrapping the result in
				// SplitStringToArray.
				exp = new BinaryExpression(ExpressionKind.Plus, exp, new ConstantExpression(ValueType.String, String.Empty));
				return new FunctionCallExpression("SplitStringToArray", new[] { exp });
			}
			return exp;
		}

		private SwqlExpression MakeStringExpression(object expression)
		{
			// Strings such as the separator become string constants; every other item must already
			// be a SwqlExpression or the cast throws.
			if (expression is string)
			{
				return new ConstantExpression(ValueType.String, (string) expression);
			}
			return (SwqlExpression) expression;
		}
	}
}
