/*
 * Wraps a binary operator given by a display name, a reference ID and an optional two-argument
 * delegate. ParseQuery writes the left operand, then the reference ID as an infix token, then the
 * right operand. Evaluate and EvaluateInvariant first try to turn a string right operand into the
 * left operand's runtime type, then call the delegate.
 */
using System;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting
{
	public class Binary : ExprOperator, IInlineOperatorBinary
	{
		private readonly string value;
		private Func<object, object, object> inline;

		/// <summary>
		/// Chains with no delegate and no supported types, so an operator built this way can only
		/// be rendered into a query, and inline evaluation throws NotSupportedException.
		/// </summary>
		public Binary(string displayName, string refID)
			: this(displayName, refID, null)
		{
			this.value = refID;
		}

		public Binary(string displayName, string refID, Func<object, object, object> inline, params DataDeclarationType[] supportedTypes)
			: base(displayName, refID, OperatorType.Binary)
		{
			this.value = refID;
			this.inline = inline;
			this.SupportedTypes = supportedTypes;
		}

		public override void ParseQuery(Expr ex, IQueryBuilderContext context)
		{
			context.ProcessExpression(ex.Child[0]);
			context.AppendFormat(" {0} ", this.RefID);
			context.ProcessExpression(ex.Child[1]);
		}

		public static ExprOperator Create(string displayName, string refID, Func<object, object, object> inline = null,
			params DataDeclarationType[] supportedTypes)
		{
			return new Binary(displayName, refID, inline, supportedTypes);
		}

		public object Evaluate(object left, object right)
		{
			return Evaluate(left, right, false);
		}

		public object EvaluateInvariant(object left, object right)
		{
			return Evaluate(left, right, true);
		}

		private object Evaluate(object left, object right, bool isInvariant)
		{
			if (this.inline == null)
				throw new NotSupportedException(String.Format("Operator {0} doesn't support inline evaluation", RefID));

			// The left value must be non-null and the right a string or null, or these lines
			// throw. If parsing fails, the original string is passed to the delegate unchanged.
			DataType type = new DataType(left.GetType().FullName);
			object parsedRightValue;
			if (isInvariant && type.TryParseInvariant((string)right, out parsedRightValue))
				right = parsedRightValue;
			else if (!isInvariant && type.TryParse((string)right, out parsedRightValue))
				right = parsedRightValue;

			return this.inline(left, right);
		}
	}
}
