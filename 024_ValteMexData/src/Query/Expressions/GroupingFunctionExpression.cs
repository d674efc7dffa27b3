/*
 * Yields an Int32 grouping mask for its grouping expressions. The mask comes from the current
 * group state of the shared aggregate state manager rather than from the tuple.
 */
namespace ValteMex.Data.Query.Expressions
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ValteMex.Data.Utility;

	internal class GroupingFunctionExpression : BaseFunctionExpression
	{
		private readonly AggregateExpressionStateManager stateManager;

		public GroupingFunctionExpression(IEnumerable<IExpression> groupingExpressions, AggregateExpressionStateManager stateManager)
			: base(FunctionExpressionType.Grouping, TypeInformation.Int32, groupingExpressions.ToArray<IExpression>())
		{
			if (stateManager == null)
			{
				throw new ArgumentNullException("stateManager");
			}
			this.stateManager = stateManager;
		}

		public override string Name
		{
			get { return "Grouping"; }
		}

		public override object Evaluate(IToople tuple)
		{
			// The tuple is ignored; the result depends on which group the state manager currently
			// holds, looked up by passing this node.
			return stateManager.GetGroupState().GetGroupingMask(this);
		}
	}
}
