/*
 * Holds an ordered list of SWQL expressions that is written out separated by commas. The
 * constructor copies the input sequence into a private list, which is exposed only through a
 * read-only wrapper created on first use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;

namespace ValteMex.Data.SWQL.AST
{
	internal class ExpressionListExpression : SwqlExpression, IExpressionListExpression
	{
		private readonly List<SwqlExpression> _expressions;
		private ReadOnlyCollection<SwqlExpression> _ro;
		
		public ReadOnlyCollection<SwqlExpression> Expressions
		{
			get
			{
				// The wrapper is created once, on first access, and it reflects the private list.
				if (_ro == null)
				{
					_ro = _expressions.AsReadOnly();
				}
				return _ro;
			}
		}

		IEnumerable<ISwqlExpression> IExpressionListExpression.Expressions => Expressions;

		public ExpressionListExpression(IEnumerable<SwqlExpression> expresssionList)
			: base(ExpressionKind.List)
		{
			_expressions = new List<SwqlExpression>(expresssionList);
		}

		public override void WriteTo(TextWriter writer)
		{
			// Elements are written separated by ", ", for example a, b, c, and an empty list
			// writes nothing.
			var needsComma = false;
			foreach (var expression in _expressions)
			{
				if (needsComma) writer.Write(", ");
				expression.WriteTo(writer);
				needsComma = true;
			}
		}

		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			var other = obj as ExpressionListExpression;
			if (other == null)
			{
				return false;
			}
			// Two lists are equal only when their counts match and their elements are equal
			// pairwise, in the same order.
			if (this._expressions.Count != other.Expressions.Count)
			{
				return false;
			}
			var i = 0;
			foreach (var expression in this._expressions)
			{
				if (!expression.Equals(other.Expressions[i]))
				{
					return false;
				}
				i++;
			}
			return true;
		}

		public override int GetHashCode()
		{
			var hash = 0;
			if (Expressions != null)
			{
				foreach (SwqlExpression expression in Expressions)
				{
					// The hash depends on order, so [a, b] and [b, a] usually hash differently,
					// which matches Equals; an empty list hashes to 0.
					hash = (hash * 397) ^ (expression != null ? expression.GetHashCode() : 0);
				}
			}
			return hash;
		}

		[DebuggerNonUserCode]
		public override void Accept(ISwqlExpressionVisitor visitor)
		{
			if (visitor == null) throw new ArgumentNullException("visitor");
			visitor.Visit(this);
		}

		[DebuggerNonUserCode]
		public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
		{
			if (visitor == null) throw new ArgumentNullException("visitor");
			return visitor.Visit(this);
		}
	}
}
