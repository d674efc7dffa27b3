using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using ValueType = ValteMex.Data.SWQL.ValueType;
using TypeHelper = ValteMex.Data.Utility.TypeHelper;

namespace ValteMex.Data.Query.Processor
{
	/// <summary>
	/// EntityViews provide additional orthogonal services like security and decoupling. 
	/// </summary>
	/// <remarks>
	/// We want to use the full definition of a view to anticipate optimizations 
	/// (e.g. join optimization), but we don't want to make them part of the core processing. 
	/// This pre-processor step expands the views in place.
	/// </remarks>
	class EntityViewExpander : ParseTreeDuplicator, IPreProcessorStep
	{
		PreProcessorState _state;
		bool _didReplaceEntity;
		bool _processingSelect;

		#region IPreProcessorStep members

		public void CheckPreConditions(SelectStatement processedStatement)
		{
			// not check done
		}

		public SelectStatement Process(SelectStatement select, PreProcessorState state)
		{
			if (select == null)
				throw new ArgumentNullException(nameof(select));
			if (state == null)
				throw new ArgumentNullException(nameof(state));

			//verify if any of the sources of this statement or any subexpressions is an EntityView
			_state = state;
			// Every statement and source under the root passes through this visitor; the flag
			// below records whether any source was swapped for a defining query.
			var result = (SelectStatement) select.Accept(this);

			// The expanded tree has new subqueries whose parent links are not yet set, so it is
			// copied once more and the state is told to restart the pre-processor steps.
			if (_didReplaceEntity)
			{
				//some subquery or views were added, so we need to parent the tree again
				//Note this only updates #QueryExpressions.
				var wip = new ParseTreeDuplicatorNoState();
				result = result.Accept(wip) as SelectStatement;
				_state.Restart = true;
			}

			return result;
		}

		public void CheckPostConditions(SelectStatement processedStatement)
		{
			// not check done
		}

		internal override SwqlExpression Visit(SelectStatement statement)
		{
			// Only the outermost SELECT is walked by this instance; any nested SELECT gets its own
			// expander and sub-state, keyed by its Tag, and a replacement there is passed upward.
			if (_processingSelect)
			{
				// Limit processing of possibly irrelevant SELECT statements. Only sub-views
				// need to be handled at this point (e.g implemented CDP entities).
				PreProcessorState subprocessorState = _state.SubQueries[statement.Tag];
				var subviewExpander = new EntityViewExpander();
				SelectStatement result = subviewExpander.Process(statement, subprocessorState);

				if (subviewExpander._didReplaceEntity)
				{
					_didReplaceEntity = true;
				}

				return result;
			}
			
			// The flag is reset in finally so that an exception does not leave the instance
			// treating the next root as nested.
			try
			{
				_processingSelect = true;
				return base.Visit(statement);
			}
			finally
			{
				_processingSelect = false;
			}
		}

		internal override SwqlExpression Visit(SourceExpression source)
		{
			//We don't need to catch joined entities as we are changing the very entities they use as a base. So, need
			//only to verify whether the source we are visiting in this case is an entity and whether its underlying
			//entity declaration (entity types we didn't have runtime support for) has an SQL view associated with it.
			if (source.Expression.ExpressionKind == ExpressionKind.Entity)
			{
				EntityType entityType = source.EntityRef.Entity;

				// Only entities with a defining query are views; any other entity falls through to
				// the normal copy.
				if (entityType.DefiningQuery != null)
				{
					//Change the normal query model building process to make it happen when some entity is actually a view.
					//First we set a switch, so we know we need to enforce model consistency at the next stage again.
					_didReplaceEntity = true;

					//Make the source view part of the select in the from clause
					var sourceQuery = (SelectStatement) entityType.DefiningQuery;

					// The query can reference more properties of the entity than the SQL view has columns,
					// so we need to add defaults for all missing columns.
					var viewProperties = source.EntityRef.PropertyRefs.Values.Select(p => p.Property.Name);
					// Columns are matched by alias to property name, so a view column without a
					// matching alias counts as missing. For example, if the query uses A, B and C
					// and the view selects A and B, one default column is added for C.
					var quertyProperties = sourceQuery.SelectClause.Columns.Select(col => col.Alias);
					List<string> missingProperties = viewProperties.Except(quertyProperties).ToList();

					if (missingProperties.Any())
					{
						sourceQuery = AddDefaultValues(sourceQuery,
									missingProperties.Select(p => entityType.GetProperty(p, true)).ToList());
					}

					// The entity source becomes a subquery source that keeps the original alias,
					// so references through that alias still resolve.
					return new SourceExpression(sourceQuery, source.Alias, null, true, null);
				}
			}

			return base.Visit(source);
		}

		SelectStatement AddDefaultValues(SelectStatement query, List<Property> properties)
		{
			//Add back the defined columns before changing it
			List<ColumnExpression> columns = query.SelectClause.Columns.ToList();
			// Default columns are appended after the existing ones, which keeps the view's column
			// order and positions.
			columns.AddRange(properties.Select(MakeDefaultValueColumn));
			var selectClause = new SelectClause(query.SelectClause.Top, query.SelectClause.Distinct, columns);

			// need to fix the unions, too
			IEnumerable<UnionClause> unions = query.Unions.Select(u => new UnionClause(AddDefaultValues(u.Select, properties), u.IsDistinct));

			return new SelectStatement(
						selectClause,
						query.FromClause,
						query.WhereClause,
						query.GroupBy,
						query.OrderBy,
						unions,
						query.Withs,
						query.Return,
						query.Tag,
						query.ResultType);
		}

		ColumnExpression MakeDefaultValueColumn(Property property)
		{
			/* Hardcoding Unknown to have InstanceType.*/
			ConstantExpression constant;
			// InstanceType is never null for a missing column: it is filled with the full name of
			// the property's parent entity.
			if (property.Name.Equals("InstanceType", StringComparison.OrdinalIgnoreCase))
			{
				constant = ConstantExpression.Make(ValueType.String, property.Parent.FullName);
			}
			else
				constant = MakeDefaultValueConstant(property);
			return new ColumnExpression(constant, property.Name, null, null, constant.ResultType, null);
		}

		ConstantExpression MakeDefaultValueConstant(Property property)
		{
			TypeInformation dataType = TypeHelper.GetDataType(property.TypeName);
			ValueType propertyValueType = TypeHelper.GetValueType(dataType);
			// An empty DefaultValue is treated like no default and yields a typed null constant.
			if (!string.IsNullOrEmpty(property.DefaultValue))
				return ConstantExpression.Make(propertyValueType, property.DefaultValue, dataType);
			return ConstantExpression.Make(propertyValueType, null, dataType);
		}

		#endregion
	}
}
