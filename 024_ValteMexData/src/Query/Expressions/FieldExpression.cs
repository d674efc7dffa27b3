/*
 * Reads one named field from a tuple during evaluation, converting the value to the expression's
 * declared type when the tuple stores a different type. The field's ordinal and the need for
 * conversion are looked up once, on the first Evaluate, and cached in mutable fields.
 */
namespace ValteMex.Data.Query.Expressions
{
	using System;
	using System.Diagnostics;
	using ValteMex.Data.Utility;

	internal class FieldExpression : Expression, IFieldExpression
	{
		private readonly string fieldName;
		private bool needTypeConversion;
		/// <summary>
		/// -1 means not yet resolved; the first Evaluate sets it.
		/// </summary>
		private int ordinal = -1;

		internal FieldExpression(string fieldName, TypeInformation typeInformation) : base(typeInformation, ExpressionType.Field)
		{
			ArgumentCheck.NotNullOrEmpty(fieldName, "fieldName");
			this.fieldName = fieldName;
		}

		public string FieldName
		{
			get
			{
				return fieldName;
			}
		}

		public override object Evaluate(IToople tuple)
		{
			// Resolution happens only once, so every later tuple must hold this field at the same
			// ordinal with the same stored type.
			if (ordinal == -1)
			{
				ordinal = tuple.GetOrdinal(FieldName);
				needTypeConversion = tuple.GetTypeInformation(ordinal) != Type;
			}
			object value = tuple.GetValue(ordinal);
			// Nulls pass through as DBNull without conversion.
			if (DBNull.Value.Equals(value))
			{
				return DBNull.Value;
			}
			if (needTypeConversion)
			{
				return TypeHelper.ChangeType(value, Type.ClrType);
			}
			return value;
		}

		public override string ToString()
		{
			return "[" + FieldName + "]";
		}

		[DebuggerStepThrough]
		public override T Accept<T>(IQueryExpressionVisitor<T> visitor)
		{
			return visitor.Visit(this);
		}

		[DebuggerStepThrough]
		public override void Accept(IQueryExpressionVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
