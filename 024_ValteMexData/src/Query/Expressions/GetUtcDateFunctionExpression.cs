/*
 * Returns the current UTC time, read afresh on each evaluation, so rows of one query can see
 * different values; it takes no arguments.
 */
namespace ValteMex.Data.Query.Expressions
{
	using System;
	using ValteMex.Data.Utility;

	internal class GetUtcDateFunctionExpression : BaseFunctionExpression
	{
		public GetUtcDateFunctionExpression() : base(FunctionExpressionType.GetUtcDate, TypeInformation.DateTime)
		{
		}

		public override object Evaluate(IToople tuple)
		{
			return DateTime.UtcNow;
		}

		public override string Name
		{
			get { return "GetUtcDate"; }
		}
	}
}
