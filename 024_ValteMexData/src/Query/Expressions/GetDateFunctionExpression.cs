/*
 * Returns the local current time with its kind marked Unspecified, read afresh on each evaluation;
 * it takes no arguments.
 */
namespace ValteMex.Data.Query.Expressions
{
	using System;
	using ValteMex.Data.Utility;

	internal class GetDateFunctionExpression : BaseFunctionExpression
	{
		public GetDateFunctionExpression() : base(FunctionExpressionType.GetDate, TypeInformation.DateTime)
		{
		}

		public override object Evaluate(IToople tuple)
		{
			return DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);
		}

		public override string Name
		{
			get { return "GetDate"; }
		}
	}
}
