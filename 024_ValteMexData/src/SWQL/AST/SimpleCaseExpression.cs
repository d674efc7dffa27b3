/*
 * A simple CASE node that compares one input expression against a list of WHEN clauses, with an
 * optional ELSE expression. The constructor rejects a null input or WHEN list and accepts a null
 * ELSE. WriteTo renders the node across several lines, and equality compares the base kind, input,
 * ELSE and the WHEN clauses by position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
	internal class SimpleCaseExpression : SwqlExpression, ISimpleCaseExpression
	{
		private readonly SwqlExpression inputExpression;
		private readonly ReadOnlyCollection<WhenClause> whenClausesRO;
		private readonly SwqlExpression elseExpression;

		public SimpleCaseExpression(SwqlExpression inputExpression, IList<WhenClause> whenClauses, SwqlExpression elseExpression, TypeInformation type = default(TypeInformation))
			:base(ExpressionKind.SimpleCase, type)
		{
			if (inputExpression == null)
			{
				throw new ArgumentNullException("inputExpression");
			}

			if (whenClauses == null)
			{
				throw new ArgumentNullException("whenClauses");
			}

			this.inputExpression = inputExpression;
			// ReadOnlyCollection wraps the given list without copying it, so changes the caller
			// makes to that list later show through WhenClauses.
			this.whenClausesRO = new ReadOnlyCollection<WhenClause>(whenClauses);
			this.elseExpression = elseExpression;
		}

		public SwqlExpression InputExpression { get { return this.inputExpression; } }
		ISwqlExpression ISimpleCaseExpression.InputExpression { get { return this.InputExpression; } }

		public ReadOnlyCollection<WhenClause> WhenClauses { get {return this.whenClausesRO;} }
		IEnumerable<IWhenClause> ISimpleCaseExpression.WhenClauses { get { return this.WhenClauses; } }

		public SwqlExpression ElseExpression { get { return this.elseExpression;} }
		ISwqlExpression ISimpleCaseExpression.ElseExpression { get { return this.ElseExpression; } }
		/// <summary>
		/// The input, WHEN clauses and ELSE are passed to Write(object), which writes their
		/// ToString text; the result is "CASE x", one WHEN per line, an ELSE line if present, then
		/// "END".
		/// </summary>
		public override void WriteTo(TextWriter writer)
		{
			writer.Write("CASE ");
			writer.Write(this.inputExpression);
			foreach (WhenClause whenClause in this.WhenClauses)
			{
				writer.WriteLine();
				writer.Write(whenClause);
			}
			writer.WriteLine();
			if (this.elseExpression != null)
			{
				writer.Write("ELSE ");
				writer.WriteLine(this.elseExpression);
			}
			writer.Write("END");
		}


		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			var other = obj as SimpleCaseExpression;
			if (other == null)
			{
				return false;
			}
			// object.Equals lets a null ELSE on either side compare without an exception; the
			// counts are checked first so the loop stays in range.
			bool equal = base.Equals(other) && this.inputExpression.Equals(other.InputExpression) && object.Equals(this.elseExpression,other.ElseExpression)
				&& this.WhenClauses.Count == other.WhenClauses.Count;
			if (equal)
			{
				for (int i = 0; i < this.WhenClauses.Count; i++)
				{
					equal = equal && (this.WhenClauses[i].Equals(other.WhenClauses[i]));
					if (!equal)
					{
						break;
					}
				}
			}

			return equal;
		}

		/// <summary>
		/// The expression kind is not hashed, which is still consistent because every hashed part
		/// is compared in Equals.
		/// </summary>
		public override int GetHashCode()
		{
			int result = this.inputExpression != null ? this.inputExpression.GetHashCode() : 0;
			result = (result * 397) ^ (this.elseExpression != null ? this.elseExpression.GetHashCode() : 0);
			if (this.WhenClauses != null)
			{
				foreach (WhenClause whenClause in this.WhenClauses)
				{
					result = (result * 397) ^ (whenClause != null ? whenClause.GetHashCode() : 0);
				}
			}
			return result;
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		public override void Accept(ISwqlExpressionVisitor visitor)
		{
			if (visitor == null)
			{
				throw new ArgumentNullException("visitor");
			}

			visitor.Visit(this);
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
		{
			if (visitor == null)
			{
				throw new ArgumentNullException("visitor");
			}

			return visitor.Visit(this);
		}
	}
}
