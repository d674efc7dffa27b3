/*
 * Implements an ADO.NET parameter whose fields are plain settable properties. Equality, hashing,
 * ordering and cloning all go through one shared comparer instance exposed as Comparer. That
 * comparer checks DbType, Direction, Size, Scale, Precision, IsNullable, the ordinal name and
 * finally the value, in that order, so two parameters are equal only when all of these match.
 * Clone builds a separate parameter and clones an ICloneable value rather than sharing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Database.Client
{
	/// <summary> Simple variable containing some SQL value </summary>
	[Serializable]
	public class DataParam : DbParameter, IEquatable<IDbDataParameter>, IComparable<IDbDataParameter>, IComparable, ICloneable
	{
		public override DbType DbType { get; set; }
		public override ParameterDirection Direction { get; set; }

		public override String ParameterName { get; set; }
		public override Object Value { get; set; }
		public override bool IsNullable { get; set; }

		public override Int32 Size { get; set; }

		[Obsolete("unsupported", true)][ExcludeFromCodeCoverage]
		public override String SourceColumn { get; set; }

		[Obsolete("unsupported", true)][ExcludeFromCodeCoverage]
		public override bool SourceColumnNullMapping { get; set; }

		[Obsolete("unsupported", true)][ExcludeFromCodeCoverage]
		public override DataRowVersion SourceVersion { get; set; }


		[Obsolete("unsupported", false)][ExcludeFromCodeCoverage]
		public override void ResetDbType()
		{ this.DbType = DbType.AnsiString; }

		public DataParam()
			: this(name: null)
		{ }

		/// <summary>
		/// A null name is stored as an empty string; the setter itself still accepts null
		/// afterwards.
		/// </summary>
		public DataParam(string name)
		{ this.ParameterName = name ?? string.Empty; }

		public DataParam(string name, object value)
		{
			this.ParameterName = name ?? string.Empty;
			this.Value = value;
		}

		public override String ToString()
		{ return $"#{this.GetType().Name}({this.ParameterName}={this.Value})"; } //e.g. for logging purpose

		public override bool Equals(object obj) { return Equals(obj as IDbDataParameter); }

		public override int GetHashCode() { return Comparer.GetHashCode(/*param: */ this); }

		object ICloneable.Clone() { return this.Clone(); }
		/// <summary>
		/// Starts from the name, then copies type, direction and nullability; SourceColumn and the
		/// other source-mapping members are not copied.
		/// </summary>
		public virtual DataParam Clone()
		{
			var clone = new DataParam(this.ParameterName)
				{
					DbType = this.DbType,
					Direction = this.Direction,
					IsNullable = this.IsNullable,
				};

			// An ICloneable value such as an array is cloned, so the copy does not share it; other
			// values, including null, are assigned directly.
			switch (this.Value)
			{
				case ICloneable valClone:
					clone.Value = valClone.Clone();
					break;
				default:
					clone.Value = this.Value;
					break;
			}

			// Precision and Scale are not declared on this class, so they are read and written
			// through IDbDataParameter.
			IDbDataParameter i = this;
			((IDbDataParameter)clone).Precision = i.Precision;
			((IDbDataParameter)clone).Scale = i.Scale;
			((IDbDataParameter)clone).Size = i.Size;

			return clone;
		}

		public virtual bool Equals(IDbDataParameter other)
		{ return Comparer.Equals(left: this, right: other); }

		public virtual int CompareTo(IDbDataParameter other)
		{ return Comparer.Compare(x: this, y: other); }
		/// <summary>
		/// Null sorts first, so this instance compares greater; the same instance gives 0, and any
		/// other non-parameter object makes the cast throw InvalidCastException.
		/// </summary>
		int IComparable.CompareTo(Object otherObject)
		{
			if (otherObject == null) return +1;

			return ReferenceEquals(otherObject, objB: this)
				? 0
				: this.CompareTo((IDbDataParameter)otherObject); //invalid cast -> helps eg. sorting
		}

		public static DataParamComparer Comparer { get { return DataParamComparer.Instance; } }

		public class DataParamComparer : IEqualityComparer<IDbDataParameter>, IComparer<IDbDataParameter>, IEqualityComparer, IComparer
		{
			public static readonly DataParamComparer Instance = new DataParamComparer();

			public virtual bool Equals(IDbDataParameter left, IDbDataParameter right)
			{
				// Two nulls are equal; one null against a parameter is not.
				if (ReferenceEquals(left, right)) return true;
				if (left == null) return false;
				if (right == null) return false;

				// Values are matched through CompareUnknownValue, so values of unrelated types can
				// still count as equal when their hash codes match.
				return left.DbType == right.DbType
						&& left.Direction == right.Direction
						&& left.Size == right.Size
						&& left.Scale == right.Scale
						&& left.Precision == right.Precision
						&& left.IsNullable == right.IsNullable
						&& StringComparer.Ordinal.Equals(left.ParameterName, right.ParameterName)
						&& this.CompareUnknownValue(left.Value, right.Value) == 0
						;
			}

			public virtual int GetHashCode(IDbDataParameter param)
			{
				if (param == null) return 0;
				// Mixes each field into the running hash in the same order that Equals checks
				// them; unchecked lets the multiplications wrap on overflow instead of throwing.
				return unchecked(((((((((-977206745
						* -1521134295 + (int) param.DbType)
						* -1521134295 + (int) param.Direction)
						* -1521134295 + param.Size.GetHashCode())

						* -1521134295 + param.Scale.GetHashCode())
						* -1521134295 + param.Precision.GetHashCode())
						* -1521134295 + param.IsNullable.GetHashCode())

						* -1521134295 + StringComparer.Ordinal.GetHashCode(param.ParameterName))
						* -1521134295 + (param.Value == null ? 0 : param.Value.GetHashCode()))
						);
			}

			public virtual int Compare(object x, object y) { return Compare(x as IDbDataParameter, y as IDbDataParameter); }
			public virtual int Compare(IDbDataParameter left, IDbDataParameter right)
			{
				if (ReferenceEquals(left, right)) return 0;
				if (left == null) return -1;
				if (right == null) return +1;

				int cmp;
				// Returns the first non-zero result in field order, so a Size of 10 against 20
				// gives -1 even if the names would order the other way.
				return (cmp = ((int)left.DbType).CompareTo((int)right.DbType)) != 0
						? cmp
						: (cmp = ((int)left.Direction).CompareTo((int)right.Direction)) != 0
							? cmp
							: (cmp = left.Size.CompareTo(right.Size)) != 0
								? cmp
								: (cmp = left.Scale.CompareTo(right.Scale)) != 0
									? cmp
									: (cmp = left.Precision.CompareTo(right.Precision)) != 0
										? cmp
										: (cmp = left.IsNullable.CompareTo(right.IsNullable)) != 0
											? cmp
											: (cmp = String.CompareOrdinal(left.ParameterName, right.ParameterName)) != 0
												? cmp
												: (cmp = this.CompareUnknownValue(left.Value, right.Value)) != 0
													? cmp
													: 0;
			}

			protected virtual int CompareUnknownValue(Object left, Object right)
			{
				// A null value sorts before any non-null value.
				if (ReferenceEquals(left, right)) return 0;
				if (left == null) return -1;
				if (right == null) return +1;

				var cLeft = left as IComparable;
				// Uses left's own CompareTo only when right is of the same type or derives from
				// it, so CompareTo is never handed a foreign type.
				if (cLeft != null && left.GetType().IsInstanceOfType(right)) return cLeft.CompareTo(right);

				var cRight = right as IComparable;
				// Otherwise right is asked and the result negated, so it still reads as left
				// relative to right; when neither applies, hash codes decide, so an int 5 and a
				// long 5 compare equal because both hash to 5.
				if (cRight != null && right.GetType().IsInstanceOfType(left)) return 0 - cRight.CompareTo(left);

				//hash compare
				return left.GetHashCode().CompareTo(right.GetHashCode());
			}

			/// <summary>
			/// Falls back to the objects' own Equals, which for a DataParam leads back into this
			/// comparer.
			/// </summary>
			bool IEqualityComparer.Equals(object left, object right)
			{
				if (ReferenceEquals(left, right)) return true;
				if (left == null) return false;
				return left.Equals(right);
			}
			int IEqualityComparer.GetHashCode(object obj)
			{
				return obj?.GetHashCode() ?? 0;
			}
		}
	}
}
