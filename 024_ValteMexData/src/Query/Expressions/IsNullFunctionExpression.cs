/*
 * Returns its input value, or the replacement's value when the input is DBNull. No conversion to
 * the target type is applied.
 */
namespace ValteMex.Data.Query.Expressions
{
	using System;
	using ValteMex.Data.Utility;

	internal class IsNullFunctionExpression : BaseFunctionExpression
	{
		public IsNullFunctionExpression(IExpression inputExpression, IExpression replacementExpression, TypeInformation targetType)
			: base(FunctionExpressionType.IsNull, targetType, new[] { inputExpression, replacementExpression })
		{
			if (inputExpression == null)
			{
				throw new ArgumentNullException("inputExpression");
			}
			if (replacementExpression == null)
			{
				throw new ArgumentNullException("replacementExpression");
			}
		}

		public override string Name
		{
			get { return "IsNull"; }
		}

		/// <summary>
		/// Arguments are stored in constructor order: input at index 0, replacement at index 1.
		/// </summary>
		public IExpression Input
		{
			get { return _argumentExpressions[0]; }
		}

		public IExpression Replacement
		{
			get { return _argumentExpressions[1]; }
		}

		public override object Evaluate(IToople tuple)
		{
			// The replacement is evaluated only when the input is DBNull, so its cost is skipped
			// otherwise.
			object retValue = Input.Evaluate(tuple);
			if (retValue == DBNull.Value)
			{
				retValue = Replacement.Evaluate(tuple);
			}
			return retValue;
		}
	}
}
