/*
 * A FROM source node: an aliased expression that may carry an argument list and a schema entity
 * reference. A null argument list makes it write as a plain aliased expression, while a non-null
 * list, even an empty one, makes it write as a call such as "name(a, b) AS x". When both an entity
 * and arguments are given, the constructor also stores the arguments on that entity. Without an
 * explicit alias, Alias falls back to the member name of an entity expression.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
	internal class SourceExpression : AliasedExpression, ISourceExpression
	{
		private readonly EntityRef entity;
		/// <summary>
		/// Stays null when no arguments are passed; an empty list still produces the call form
		/// "name()".
		/// </summary>
		private readonly List<ParameterValueExpression> arguments;
		private readonly bool baseEntityExpansionRequired;

		public SourceExpression(SwqlExpression expression, string alias, IEnumerable<ParameterValueExpression> arguments = null, bool baseEntityExpansionRequired = true, EntityRef entity = null)
			: base(expression, alias, ExpressionKind.Source)
		{
			if (arguments != null)
			{
				this.arguments = new List<ParameterValueExpression>(arguments);
			}

			this.baseEntityExpansionRequired = baseEntityExpansionRequired;
			this.entity = entity;
			if (entity != null && arguments != null)
			{
				// Writes onto the EntityRef the caller passed in, so every holder of that entity
				// sees these arguments.
				this.entity.Arguments = arguments.ToList<IParameterValueExpression>();
			}
		}

		public override string Alias
		{
			get
			{
				if (this.AliasDefined)
				{
					return base.Alias;
				}
				// With no explicit alias, an entity expression supplies its member name; any other
				// expression gives an empty string.
				if (this.Expression.ExpressionKind == ExpressionKind.Entity)
				{
					return (this.Expression as EntityExpression).Member;
				}
				return string.Empty;
			}
		}

		IEntityReference ISourceExpression.EntityRef { get { return this.EntityRef; } }
		public EntityRef EntityRef { get { return entity; } }

		public ReadOnlyCollection<ParameterValueExpression> Arguments 
		{
			get 
			{ 
				if (this.arguments == null)
				{
					return null;
				}
				// Each read creates a new read-only wrapper over the same list.
				return this.arguments.AsReadOnly();
			} 
		}
		IEnumerable<IParameterValueExpression> ISourceExpression.Arguments {get {return this.Arguments;}}

		internal bool BaseEntityExpansionRequired
		{
			get { return this.baseEntityExpansionRequired; }
		}

		public override void WriteTo(TextWriter writer)
		{
			if (this.arguments != null)
			{
				WriteProcedureCall(writer);
			}
			else
			{
				base.WriteTo(writer);
			}
		}

		private void WriteProcedureCall(TextWriter writer)
		{
			// Despite its name, first becomes true once an argument has been written, so a comma
			// goes before every argument after the first: arguments a, b, c give "(a, b, c)".
			bool first = false;
			this.Expression.WriteTo(writer);
			writer.Write("(");
			foreach (ParameterValueExpression expression in this.arguments)
			{
				if (first)
				{
					writer.Write(", ");
				}
				expression.WriteTo(writer);
				first = true;
			}
			writer.Write(")");
			if (this.AliasDefined)
			{
				writer.Write(" AS " + this.Alias);
			}
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			var other = obj as SourceExpression;
			if (other == null)
			{
				return false;
			}
			var equals = false;
			// The entity is compared by reference, so two sources with equal but distinct
			// EntityRef objects are unequal.
			equals = base.Equals(other) && ReferenceEquals(this.entity, other.entity);
			if (this.Arguments == null)
			{
				if (other.Arguments != null)
				{
					return false;
				}
			}
			else
			{
				if (other.Arguments == null)
				{
					return false;
				}
				// A count mismatch sets equals to false without returning; the result is still
				// false when the method returns.
				if (this.Arguments.Count != other.Arguments.Count)
				{
					equals = false;
				}
				else
				{
					for (int i = 0; i < this.Arguments.Count; i++)
					{
						equals = equals && (this.Arguments[i].Equals(other.Arguments[i]));
					}
				}
			}

			return equals;
		}

		public override int GetHashCode()
		{
			int result = base.GetHashCode();
			result = (result*397) ^ (this.entity != null ? this.entity.GetHashCode() : 0);
			if (this.Arguments != null)
			{
				foreach (ParameterValueExpression argument in this.Arguments)
					result = (result*397) ^ (argument != null ? argument.GetHashCode() : 0);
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
