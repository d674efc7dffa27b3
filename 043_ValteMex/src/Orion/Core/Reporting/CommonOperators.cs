/*
 * Defines the stock report filter operators, each pairing a query rendering with an in-memory
 * evaluation. ParseQuery writes SQL-like text through the context, handing operand subtrees back
 * to context.ProcessExpression and placing operator keywords around them. The Evaluate methods
 * compute the same test on already-loaded values. Negated variants share one class with a flag
 * that picks the label, the reference ID, the NOT keyword and the negated result.
 */
using System;
using System.Linq;
using ValteMex.Internationalization;
using ValteMex.Reporting.Models.Data;
using ValteMex.Internationalization.Extensions;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting
{
	#region: Binary

	#region: Strings

	/// <summary>
	/// Substring test on text. The query wraps the right operand in '%' wildcards on both sides,
	/// e.g. Name LIKE '%'+'ab' + '%'.
	/// </summary>
	public class OpContains : ExprOperator, IInlineOperatorBinary
	{
		private readonly bool not;

		public OpContains(bool not)
			: base(not ? OperatorTypeName.NotContains.LocalizedLabel() : OperatorTypeName.Contains.LocalizedLabel(), not ? "NOTCONTAINS" : "CONTAINS", OperatorType.Binary, DataDeclarationType.Text)
		{
			this.not = not;
		}

		public override void ParseQuery(Expr ex, IQueryBuilderContext context)
		{
			context.ProcessExpression(ex.Child[0]);
			if (this.not)
				context.Append(" NOT ");
			context.Append(" LIKE '%'+");
			context.ProcessExpression(ex.Child[1]);
			context.Append(" + '%'");
		}

		/// <summary>
		/// Uses ordinal String.Contains, so EvaluateInvariant can reuse it. A null left throws
		/// NullReferenceException and a null right throws ArgumentNullException.
		/// </summary>
		public object Evaluate(object left, object right)
		{
			string left2 = (string)left;
			string right2 = (string)right;
			bool contains = left2.Contains(right2);

			return this.not ? !contains : contains;
		}

		public object EvaluateInvariant(object left, object right)
		{
			return Evaluate(left, right);
		}
	}

	/// <summary>
	/// Prefix test on text: only a trailing '%' is appended, so the query reads left LIKE right +
	/// '%'.
	/// </summary>
	public class OpStartWith : ExprOperator, IInlineOperatorBinary
	{
		private readonly bool not;

		public OpStartWith(bool not)
			: base(not ? OperatorTypeName.NotStartWith.LocalizedLabel() : OperatorTypeName.StartWith.LocalizedLabel(), not ? "NOTSTARTWITH" : "STARTWITH", OperatorType.Binary, DataDeclarationType.Text)
		{
			this.not = not;
		}

		public override void ParseQuery(Expr ex, IQueryBuilderContext context)
		{
			context.ProcessExpression(ex.Child[0]);
			if (this.not)
				context.Append(" NOT ");
			context.Append(" LIKE ");
			context.ProcessExpression(ex.Child[1]);
			context.Append(" + '%'");
		}

		/// <summary>
		/// String.StartsWith without a culture compares under the current culture, so the result
		/// can differ by locale from EvaluateInvariant.
		/// </summary>
		public object Evaluate(object left, object right)
		{
			string left2 = (string)left;
			string right2 = (string)right;
			bool startsWith = left2.StartsWith(right2);

			return this.not ? !startsWith : startsWith;
		}

		public object EvaluateInvariant(object left, object right)
		{
			string left2 = (string)left;
			string right2 = (string)right;
			bool startsWith = left2.StartsWith(right2, false, System.Globalization.CultureInfo.InvariantCulture);

			return this.not ? !startsWith : startsWith;
		}
	}

	/// <summary>
	/// Suffix test on text, with the '%' wildcard placed only before the right operand.
	/// </summary>
	public class OpEndWith : ExprOperator, IInlineOperatorBinary
	{
		private readonly bool not;

		public OpEndWith(bool not)
			: base(not ? OperatorTypeName.NotEndWith.LocalizedLabel() : OperatorTypeName.EndWith.LocalizedLabel(), not ? "NOTENDWITH" : "ENDWITH", OperatorType.Binary, DataDeclarationType.Text)
		{
			this.not = not;
		}

		public override void ParseQuery(Expr ex, IQueryBuilderContext context)
		{
			context.ProcessExpression(ex.Child[0]);
			if (this.not)
				context.Append(" NOT ");
			context.Append(" LIKE '%' + ");
			context.ProcessExpression(ex.Child[1]);
		}

		public object Evaluate(object left, object right)
		{
			string left2 = (string)left;
			string right2 = (string)right;
			bool endWith = left2.EndsWith(right2);

			return this.not ? !endWith : endWith;
		}

		public object EvaluateInvariant(object left, object right)
		{
			string left2 = (string)left;
			string right2 = (string)right;
			bool endsWith = left2.EndsWith(right2, false, System.Globalization.CultureInfo.InvariantCulture);

			return this.not ? !endsWith : endsWith;
		}

	}

	#endregion

	#endregion

	#region: Nary

	#region: Boolean

	/// <summary>
	/// Logical conjunction over any number of Boolean children.
	/// </summary>
	public class OperatorAnd : ExprOperator, IInlineOperatorNary
	{
		public OperatorAnd()
			: base(OperatorTypeName.And.LocalizedLabel(), "AND", OperatorType.Nary)
		{
			this.SupportedTypes = new[] {DataDeclarationType.Boolean};
		}

		/// <summary>
		/// Writes the children joined by AND, e.g. a AND b AND c, adding no parentheses of its own.
		/// Child must hold at least one item because Child[0] is read first.
		/// </summary>
		public override void ParseQuery(Expr ex, IQueryBuilderContext context)
		{
			context.ProcessExpression(ex.Child[0]);
			foreach (var expr in ex.Child.Skip(1))
			{
				context.Append(" AND ");
				context.ProcessExpression(expr);
			}
		}

		public object Evaluate(object[] values)
		{
			// An empty array yields true. A null element makes the unboxing in Cast throw
			// NullReferenceException, and a non-Boolean element throws InvalidCastException.
			return values.Cast<bool>().All(n => n);
		}
	}

	public class OperatorOr : ExprOperator, IInlineOperatorNary
	{
		public OperatorOr()
			: base(OperatorTypeName.Or.LocalizedLabel(), "OR", OperatorType.Nary)
		{
			this.SupportedTypes = new[] { DataDeclarationType.Boolean };
		}

		public override void ParseQuery(Expr ex, IQueryBuilderContext context)
		{
			context.ProcessExpression(ex.Child[0]);
			foreach (var expr in ex.Child.Skip(1))
			{
				context.Append(" OR ");
				context.ProcessExpression(expr);
			}
		}

		public object Evaluate(object[] values)
		{
			// True when at least one value is true, so an empty array yields false.
			return values.Cast<bool>().Any(n => n);
		}
	}

	public class OperatorNone : ExprOperator, IInlineOperatorNary
	{
		public OperatorNone()
			: base(OperatorTypeName.None.LocalizedLabel(), "NONE", OperatorType.Nary)
		{
			SupportedTypes = new[] { DataDeclarationType.Boolean };
		}

		/// <summary>
		/// Negates every child and joins them with AND, e.g. NOT a AND NOT b. An empty Child array
		/// writes nothing.
		/// </summary>
		public override void ParseQuery(Expr ex, IQueryBuilderContext context)
		{
			for (int i = 0; i < ex.Child.Length; i++)
			{
				context.Append("NOT ");
				context.ProcessExpression(ex.Child[i]);
				if (i < ex.Child.Length - 1)
					context.Append(" AND ");
			}
		}

		public object Evaluate(object[] values)
		{
			// True only when no value is true, so an empty array yields true.
			return values.Cast<bool>().All(n => !n);
		}
	}

	public class OperatorNotAll : ExprOperator, IInlineOperatorNary
	{
		public OperatorNotAll()
			: base(OperatorTypeName.NotAll.LocalizedLabel(), "NOTALL", OperatorType.Nary)
		{
			this.SupportedTypes = new[] { DataDeclarationType.Boolean };
		}

		/// <summary>
		/// Negates every child and joins them with OR, e.g. NOT a OR NOT b, which holds when at
		/// least one child is false.
		/// </summary>
		public override void ParseQuery(Expr ex, IQueryBuilderContext context)
		{
			for (int i = 0; i < ex.Child.Length; i++)
			{
				context.Append("NOT ");
				context.ProcessExpression(ex.Child[i]);
				if (i < ex.Child.Length - 1)
					context.Append(" OR ");
			}
		}

		public object Evaluate(object[] values)
		{
			return values.Cast<bool>().Any(n => !n);
		}
	}

	#endregion

	#endregion

	#region: Unary

	#region: NULL or String

	public class OpIsNull : ExprOperator, IInlineOperatorUnary
	{
		private readonly bool not;

		/// <summary>
		/// Supported types come from AllDataDeclarationTypesBut(Text). Text values go to
		/// OpIsNullOrEmpty, which uses the same IsEmpty and IsNotEmpty labels.
		/// </summary>
		public OpIsNull(bool not)
			: base(not ? OperatorTypeName.IsNotEmpty.LocalizedLabel() : OperatorTypeName.IsEmpty.LocalizedLabel(), not ? "ISNOTNULL" : "ISNULL", OperatorType.Unary,
				OperatorProvider.AllDataDeclarationTypesBut(DataDeclarationType.Text))
		{
			this.not = not;
		}

		public override void ParseQuery(Expr ex, IQueryBuilderContext context)
		{
			context.ProcessExpression(ex.Child[0]);
			context.Append(" IS");
			if (this.not)
				context.Append(" NOT");
			context.Append(" NULL");
		}

		public object Evaluate(object value)
		{
			// Only a null reference counts here; DBNull.Value is a non-null object and is not
			// treated as empty.
			bool isNull = (value == null);
			return this.not ? !isNull : isNull;
		}
	}

	public class OpIsNullOrEmpty : ExprOperator, IInlineOperatorUnary
	{
		private readonly bool not;

		public OpIsNullOrEmpty(bool not) : base(not ? OperatorTypeName.IsNotEmpty.LocalizedLabel() : OperatorTypeName.IsEmpty.LocalizedLabel(), not ? "ISNOTNULLOREMPTY" : "ISNULLOREMPTY", OperatorType.Unary, DataDeclarationType.Text)
		{
			this.not = not;
		}

		public override void ParseQuery(Expr ex, IQueryBuilderContext context)
		{
			// Maps NULL to an empty string so one comparison covers both cases: ISNULL( x , '')=''
			// tests for empty, and !='' is used when negated.
			context.Append("ISNULL( ");
			context.ProcessExpression(ex.Child[0]);
			context.Append(" , '')");
			if (this.not) context.Append("!");
			context.Append("=''");
		}

		public object Evaluate(object value)
		{
			// A non-string value makes the cast throw InvalidCastException.
			bool isNullOrEmpty = string.IsNullOrEmpty((string)value);
			return this.not ? !isNullOrEmpty : isNullOrEmpty;
		}
	}

	#endregion

	#region: Boolean

	public class OperatorNot : ExprOperator, IInlineOperatorUnary
	{
		public OperatorNot()
			: base(OperatorTypeName.Not.LocalizedLabel(), "NOT", OperatorType.Unary)
		{
			SupportedTypes = new[] {DataDeclarationType.Boolean};
		}

		public override void ParseQuery(Expr ex, IQueryBuilderContext context)
		{
			context.Append("NOT(");
			context.ProcessExpression(ex.Child[0]);
			context.Append(")");
		}

		public object Evaluate(object value)
		{
			// Unboxing null throws NullReferenceException, so the value must be a non-null
			// Boolean.
			return !(bool)value;
		}
	}

	#endregion

	#endregion

	#region: Lists

	public class OperatorIn : ExprOperator, IInlineOperatorBinary
	{
		public OperatorIn()
			: base(OperatorTypeName.In.LocalizedLabel(), "IN", OperatorType.Binary, DataDeclarationType.Text)
		{
		}

		/// <summary>
		/// The second child's Value is appended as raw text between the parentheses rather than
		/// passed to ProcessExpression, so the list reaches the query exactly as stored. For
		/// example, Value 'a','b' gives x IN ('a','b').
		/// </summary>
		public override void ParseQuery(Expr ex, IQueryBuilderContext context)
		{
			context.ProcessExpression(ex.Child[0]);
			context.Append(" IN (");
			context.Append(ex.Child[1].Value);
			context.Append(")");
		}

		/// <summary>
		/// Compares the two operands with object.Equals, so the right operand is matched as a
		/// single value and is not split into list items.
		/// </summary>
		public object Evaluate(object left, object right)
		{
			return object.Equals(left, right);
		}

		public object EvaluateInvariant(object left, object right)
		{
			return Evaluate(left, right);
		}
	}

	public class OperatorNotIn : ExprOperator, IInlineOperatorBinary
	{
		public OperatorNotIn()
			: base(OperatorTypeName.NotIn.LocalizedLabel(), "NOTIN", OperatorType.Binary, DataDeclarationType.Text)
		{
		}

		public override void ParseQuery(Expr ex, IQueryBuilderContext context)
		{
			context.ProcessExpression(ex.Child[0]);
			context.Append(" NOT IN (");
			context.Append(ex.Child[1].Value);
			context.Append(")");
		}

		public object Evaluate(object left, object right)
		{
			return !object.Equals(left, right);
		}

		public object EvaluateInvariant(object left, object right)
		{
			return Evaluate(left, right);
		}
	}

	#endregion

	#region: Time Support

	public class OperatorDayOfWeek : ExprOperator, IInlineOperatorBinary
	{
		public OperatorDayOfWeek()
			: base(OperatorTypeName.DayOfWeekIs.LocalizedLabel(), "DAYOFWEEKIS", OperatorType.Binary, DataDeclarationType.DateTime)
		{
		}

		public override void ParseQuery(Expr ex, IQueryBuilderContext context)
		{
			// The day number is parsed with the invariant culture, so a non-integer Value throws
			// FormatException before anything is appended. It is written back as an invariant
			// integer and compared with WeekDay of the operand after conversion to local time.
			int dayOfWeek = int.Parse(ex.Child[1].Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
			context.Append("WeekDay(toLocal(");
			context.ProcessExpression(ex.Child[0]);
			context.Append(")) = ");
			context.Append(dayOfWeek.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		public object Evaluate(object left, object right)
		{
			// Plain object.Equals, so the in-memory test is true only when both operands are equal
			// values of matching types.
			return object.Equals(left, right);
		}

		public object EvaluateInvariant(object left, object right)
		{
			return Evaluate(left, right);
		}
	}

	public class OperatorTimeOfDay : ExprOperator, IInlineOperatorBinary
	{
		/// <summary>
		/// True for the before variant, which selects the &lt; comparison and the matching label
		/// and ID.
		/// </summary>
		private bool _isBefore;

		public OperatorTimeOfDay(bool isBefore)
			: base(isBefore ? OperatorTypeName.TimeOfDayIsBefore.LocalizedLabel() : OperatorTypeName.TimeOfDayIsAfter.LocalizedLabel(), isBefore ? "TIMEOFDAYISBEFORE" : "TIMEOFDAYISAFTER", OperatorType.Binary, DataDeclarationType.DateTime)
		{
			_isBefore = isBefore;
		}

		public override void ParseQuery(Expr ex, IQueryBuilderContext context)
		{
			// DateTime.Parse uses the current culture. Only the hour and minute of the parsed
			// value are used below, so seconds are dropped.
			DateTime valAsDateTime = DateTime.Parse(ex.Child[1].Value);//the only time this filter will be calling parse() is for a value, so that should be the right call
			TimeSpan tsOffsetFromLocal;
			//values stored in database are in UTC
			if (valAsDateTime.Kind == DateTimeKind.Local || valAsDateTime.Kind == DateTimeKind.Unspecified)
			{
				// The offset from server local time to UTC is read from the clock, and its hour
				// and minute parts are added to the value's hour and minute. Example: a server at
				// UTC+2 gives -2 hours, so 09:30 becomes a TimeSpan of 7:30, which is 27000
				// seconds.
				TimeSpan tsDifferenceFromUTC = DateTime.UtcNow - DateTime.Now;
				tsOffsetFromLocal = new TimeSpan(tsDifferenceFromUTC.Hours + valAsDateTime.Hour,
					tsDifferenceFromUTC.Minutes + valAsDateTime.Minute, 0);
			}
			else
			{
				valAsDateTime = valAsDateTime.ToUniversalTime();
				tsOffsetFromLocal = new TimeSpan(valAsDateTime.Hour, valAsDateTime.Minute, 0);
			}

			context.ProcessExpression(ex.Child[0]);

			if (_isBefore)
				context.Append(" < ");
			else
				context.Append(" > ");

			// Emits x < AddSecond(seconds,DateTrunc('day',toLocal(x))), comparing the operand with
			// its own day start plus the computed seconds. The operand subtree is rendered twice.
			context.Append("AddSecond(");
			// TotalSeconds is formatted with the current culture; whole minutes give an integer
			// such as 27000.
			context.Append(tsOffsetFromLocal.TotalSeconds.ToString());
			context.Append(",DateTrunc('day',toLocal(");
			context.ProcessExpression(ex.Child[0]);
			context.Append(")))");
		}

		public object Evaluate(object left, object right)
		{
			if (left == null || right == null) return false;

			DateTime leftDate = (DateTime)left;
			DateTime rightDate = (DateTime)right;

			// Only the TimeOfDay parts are compared, with no time zone conversion, so the dates
			// themselves are ignored.
			return this._isBefore ? leftDate.TimeOfDay < rightDate.TimeOfDay : leftDate.TimeOfDay > rightDate.TimeOfDay;
		}

		public object EvaluateInvariant(object left, object right)
		{
			return Evaluate(left, right);
		}
	}

	#endregion
}
