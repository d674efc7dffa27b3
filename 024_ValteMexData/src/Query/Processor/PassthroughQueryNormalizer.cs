namespace ValteMex.Data.Query.Processor
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ValteMex.Data.SWQL.AST;

	/// <summary>
	/// Modifies the input <see cref="SelectStatement"/> AST (in place) to match a passthrough query.  A passthrough query is one containing
	/// exactly 1 data source of type <see cref="EntityExpression"/> and no Joins i.e. only requiring 1 Data Provider.
	/// Any column with an expression matching <see cref="FunctionCallExpression"/> are replaced in the <i>column definition by the function parameter</i>,
	/// and the original <see cref="FunctionCallExpression"/> is stored in the <see cref="PreProcessorState"/>.<see cref="PassThroughQueryState"/>.<see cref="PassThroughQueryState.FunctionMapping"/>. 
	/// All other selected columns are mapped directly to their <see cref="PropertyRef"/> result.
	/// </summary>
	/// <remarks>
	/// The motivation behind this normalization is instance members returns as datetime type values are expressed in UTC time.  The members
	/// must be displayed in local time, which requires converting all DateTime values, extending the use of <see cref="FunctionCallExpression"/>s 
	/// from simple SQL functions to the general case of replacing all non DateTime columns with the results of non SQL functions.</remarks>
	internal sealed class PassthroughQueryNormalizer : ParseTreeDuplicator
	{
		private PreProcessorState queryProcessingState;

		private PassthroughQueryNormalizer(PreProcessorState queryProcessingState) 
		{
			this.queryProcessingState = queryProcessingState;
		}

		public static SelectStatement Normalize(SelectStatement selectStatement, PreProcessorState queryProcessingState)
		{
			if (selectStatement == null)
			{
				throw new ArgumentNullException("selectStatement");
			}

			if (queryProcessingState == null)
			{
				throw new ArgumentNullException("queryProcessingState");
			}

			var processor = new PassthroughQueryNormalizer(queryProcessingState);
			var normalized = (SelectStatement)selectStatement.Accept(processor);
			return normalized;
		}

		public override SwqlExpression Visit(ColumnExpression column)
		{
			var clone = (ColumnExpression)base.Visit(column);

			// A column whose expression kept its kind, and for functions its name, maps straight
			// through to its property.
			if (ArePassthrough(column, clone))
			{
				this.queryProcessingState.PassThroughQueryState.DirectMapping.Add(column.PropertyRef);
			}
			else
			{
				ColumnExpression normalized = new ColumnExpression(clone.Expression, clone.AliasDefined ? column.Alias : null);
                // Only non-entity expressions need a computed property ref, since an entity
                // expression already carries its own.
                if (clone.Expression.ExpressionKind != ExpressionKind.Entity)
				{
					// the clone wont have a property ref - copy the relevant bits from the original column expression.
					normalized.PropertyRef = new ComputedPropertyRef(column.PropertyRef.FullName);
					normalized.PropertyRef.ConceptualPropertyType = normalized.Expression.ResultType;
					normalized.PropertyRef.Parent = column.PropertyRef.Parent;
				}

				normalized.ResultType = normalized.Expression.ResultType;

				clone = normalized;


				// The original function is recorded against the column's property and will be
				// applied to this column's aliased value after the query returns.
				if (column.Expression is FunctionCallExpression)
				{
					var entity = new EntityExpression(normalized.Alias);
					entity.PropertyRef = clone.PropertyRef;
					entity.ResultType = clone.ResultType;
					var f = new FunctionCallExpression(((FunctionCallExpression) column.Expression).FunctionName, new SwqlExpression[] { entity });
					f.ResultType = column.ResultType;
					this.queryProcessingState.PassThroughQueryState.FunctionMapping.Add(column.PropertyRef, f);
				}
			}
			return clone;
		}

		private static bool ArePassthrough(ColumnExpression column, ColumnExpression clone)
		{
			//Determine if they're different
			if (column.Expression.ExpressionKind != clone.Expression.ExpressionKind)
			{
				return false;
			}

			if (column.Expression.ExpressionKind == ExpressionKind.FunctionCall && clone.Expression.ExpressionKind == ExpressionKind.FunctionCall)
			{
				var columnFunction = column.Expression as FunctionCallExpression;
				var cloneFunction = clone.Expression as FunctionCallExpression;
				return columnFunction.FunctionName == cloneFunction.FunctionName;
			}

			return true;
		}

		public override SwqlExpression Visit(FunctionCallExpression function)
		{
			IDataProvider handler;

			// If a provider supplies the function, keep it when it supports passthrough, otherwise visit its single parameter
			if (TryGetFunctionProvider(function.FunctionName, out handler))
			{
				// Functions the provider can run itself are left in place in the query.
				if (handler.FunctionSupportPassThrough(function.FunctionName))
				{
					return base.Visit(function);
				}
				// A single parameter function the provider will not run is removed, leaving only
				// its argument to be selected.
				if (function.Parameters.Count == 1)
				{
					var result = function.Parameters[0].Accept(this);
					return result;
				}
				throw new ParserException(string.Format("Function {0} has more than one parameter but does not support passthrough. Passthrough query normalization does not support this construct.", function.FunctionName));
			}
			
			// if 2 system functions ToUtc and SplitStringToArray run after passthrough do not process it.
			// this enables the replacement of ADN with a string concat function in the rror procesoor
			if (FunctionPostProcessed(function.FunctionName))
			{
				// ToUtc and SplitStringToArray are stripped to their single argument here and
				// applied after the query instead.
				if (function.Parameters.Count > 1)
				{
					throw new ParserException(string.Format("Function {0} has more than 1 arguments. Passthrough query normalization does not support this construct.", function.FunctionName));
				}
				return function.Parameters[0].Accept(this);
			}
			return base.Visit(function);
		}

		private bool FunctionPostProcessed(string functionName)
		{
			return postProcessedFunctions.Contains(functionName);
		}

		private bool TryGetFunctionProvider(string functionName, out IDataProvider provider)
		{
			foreach (var current in this.queryProcessingState.Providers)
			{
				// Providers are checked in order, and the first one listing the function, ignoring
				// case, handles it.
				if (current.GetSupportedFunctions().Contains(functionName, StringComparer.OrdinalIgnoreCase))
				{
					provider = current;
					return true;
				}
			}

			provider = null;
			return false;
		}

		/// <summary>
		/// Functions evaluated after the passthrough query instead of by the provider; names
		/// compare ignoring case.
		/// </summary>
		private static readonly HashSet<string> postProcessedFunctions = new HashSet<string>(new[] { "ToUtc", "SplitStringToArray" }, StringComparer.OrdinalIgnoreCase);
	}
}
