/*
 * Computes the floor of its single argument by going through decimal, then converts the result to
 * the declared result type; a DBNull input gives DBNull.
 */
namespace ValteMex.Data.Query.Expressions
{
	using System;
	using ValteMex.Data.Utility;

	internal class FloorFunctionExpression : BaseFunctionExpression
	{
		public FloorFunctionExpression(IExpression inputExpression, TypeInformation resultType) : base(FunctionExpressionType.Floor, resultType, new IExpression[] { inputExpression })
		{
			if (inputExpression == null)
			{
				throw new ArgumentNullException("inputExpression");
			}
		}

		public override string Name
		{
			get { return "Floor"; }
		}

		public override object Evaluate(IToople tuple)
		{
			var value = _argumentExpressions[0].Evaluate(tuple);
			if (value == DBNull.Value)
			{
				return DBNull.Value;
			}
			// The value goes through decimal before Math.Floor: 2.7 becomes 2 and -2.5 becomes -3.
			// ChangeType then turns the result into the CLR type of the result.
			return TypeHelper.ChangeType(Math.Floor(Convert.ToDecimal(value)), Type.ClrType);
		}
	}
}
