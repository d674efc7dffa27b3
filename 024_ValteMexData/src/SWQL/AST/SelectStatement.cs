/*
 * An immutable SELECT query node that holds one clause object per part of the query and writes
 * them out as text in a fixed order. The constructor requires the SELECT and FROM clauses, puts
 * empty WHERE, GROUP BY and ORDER BY objects in place of missing ones, and copies the union and
 * with sequences into private lists. AddUnion and ReplaceUnions build a new statement through the
 * main constructor instead of changing this one. Equality and hashing cover every clause, the tag
 * and the ordered union and with lists.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
	internal class SelectStatement : SwqlExpression, ISelectStatement
	{
		private readonly SelectClause _selectClause;
		private readonly FromClause _fromClause;
		private readonly WhereClause _whereClause;
		private readonly GroupByClause _groupByClause;
		private readonly OrderByClause _orderByClause;
		private readonly ReturnClause _returnClause;
		private readonly List<UnionClause> _unions;
		/// <summary>
		/// Built on first read and cached; this is valid because _unions is only filled in the
		/// constructor and is never changed afterwards.
		/// </summary>
		private ReadOnlyCollection<UnionClause> _unionsRO;

		private readonly List<WithClause> _withs;
		private ReadOnlyCollection<WithClause> _withsRO;
		/// <summary>
		/// The constructor always overwrites this initial empty string with its tag argument, which
		/// defaults to null, so Tag is null unless a tag is passed.
		/// </summary>
		private readonly string _tag = string.Empty;

		public SelectClause SelectClause { get { return _selectClause; } }
		ISelectClause ISelectStatement.SelectClause { get { return this.SelectClause; } }

		public FromClause FromClause { get { return _fromClause; } }
		IFromClause ISelectStatement.FromClause { get { return this.FromClause; } }

		public WhereClause WhereClause { get { return _whereClause; } }
		IWhereClause ISelectStatement.WhereClause { get { return this.WhereClause; } }

		public OrderByClause OrderBy { get { return _orderByClause; } }
		IOrderByClause ISelectStatement.OrderBy { get { return this.OrderBy; } }

		public GroupByClause GroupBy { get { return _groupByClause; } }
		IGroupByClause ISelectStatement.GroupBy { get { return this.GroupBy; } }

		public ReturnClause Return { get { return _returnClause; } }
		IReturnClause ISelectStatement.Return { get { return this.Return; } }

		public ReadOnlyCollection<UnionClause> Unions
		{
			get
			{
				if (_unionsRO == null)
				{
					_unionsRO = _unions.AsReadOnly();
				}
				return _unionsRO;
			}
		}
		IEnumerable<IUnionClause> ISelectStatement.Unions { get { return this.Unions; } }

		public ReadOnlyCollection<WithClause> Withs
		{
			get
			{
				if (_withsRO == null)
				{
					_withsRO = _withs.AsReadOnly();
				}
				return _withsRO;
			}
		}
		IEnumerable<IWithClause> ISelectStatement.Withs { get { return this.Withs; } }

		public string Tag { get { return _tag; } }

		/// <summary>
		/// Produces a statement with empty SELECT and FROM clauses; every other part takes the main
		/// constructor's defaults.
		/// </summary>
		internal SelectStatement()
			: this(new SelectClause(), new FromClause())
		{ }

		public SelectStatement(SelectClause select, FromClause from, WhereClause where = null, GroupByClause groupBy = null, OrderByClause orderBy = null, IEnumerable<UnionClause> unions = null, IEnumerable<WithClause> withs = null, ReturnClause returnClause = null, string tag = null, TypeInformation type = default(TypeInformation))
			: base (ExpressionKind.Select, type)
		{
			if (select == null)
			{
				throw new ArgumentNullException("select");
			}
			if (from == null)
			{
				throw new ArgumentNullException("from");
			}

			this._selectClause = select;
			this._fromClause = from;
			// Missing WHERE, GROUP BY and ORDER BY clauses become empty objects so WriteTo, Equals
			// and ReferencesEntity can call them without null checks; the return clause is kept as
			// given and may stay null.
			this._whereClause = where ?? new WhereClause();
			this._groupByClause = groupBy ?? new GroupByClause();
			this._orderByClause = orderBy ?? new OrderByClause();
			// Copying into new lists means later changes to the caller's sequences do not reach
			// this statement; a null sequence becomes an empty list.
			this._unions = (unions == null) ? new List<UnionClause>(0) : new List<UnionClause>(unions);
			this._withs = (withs == null) ? new List<WithClause>(0) : new List<WithClause>(withs);
			this._returnClause = returnClause;
			_tag = tag;
		}

		/// <summary>
		/// Copies every part of source except the SELECT clause; its unions and withs are read
		/// through the read-only views and copied again by the main constructor.
		/// </summary>
		public SelectStatement(SelectStatement source, SelectClause newSelectClause)
			: this(newSelectClause,
				source.FromClause, source.WhereClause, source.GroupBy,
				source.OrderBy, source.Unions, source.Withs, source.Return, source.Tag,
				source.ResultType)
		{ }

		/// <summary>
		/// The union is appended after the existing ones, so a statement with 2 unions yields a new
		/// one with 3 while this one keeps 2.
		/// </summary>
		internal SelectStatement AddUnion(UnionClause union)
		{
			return new SelectStatement(
				_selectClause, _fromClause, _whereClause, _groupByClause,
				_orderByClause, _unions.Concat(new[] { union }), _withs, _returnClause, _tag,
				this.ResultType
			);
		}

		/// <summary>
		/// Replaces the whole union list; passing null gives a statement with no unions.
		/// </summary>
		internal SelectStatement ReplaceUnions(IEnumerable<UnionClause> unions)
		{
			return new SelectStatement(
				_selectClause, _fromClause, _whereClause, _groupByClause,
				_orderByClause, unions, _withs, _returnClause, _tag,
				this.ResultType
			);
		}

		/// <summary>
		/// Only the select, where, group by and order by clauses are searched; FROM, unions, withs
		/// and return are not checked here.
		/// </summary>
		internal override bool ReferencesEntity(string path)
		{
			if (_selectClause.ReferencesEntity(path) || _whereClause.ReferencesEntity(path) ||
				_groupByClause.ReferencesEntity(path) || _orderByClause.ReferencesEntity(path))
			{
				return true;
			}
			return base.ReferencesEntity(path);
		}

		/// <summary>
		/// Output order is SELECT, FROM, WHERE, GROUP BY, each union, ORDER BY, each with, RETURN;
		/// every part after SELECT goes on a new line, and undefined optional parts are skipped.
		/// </summary>
		public override void WriteTo(TextWriter writer)
		{
			_selectClause.WriteTo(writer);
			writer.WriteLine();
			_fromClause.WriteTo(writer);
			if (_whereClause.IsDefined)
			{
				writer.WriteLine();
				_whereClause.WriteTo(writer);
			}
			// GROUP BY is also written when only its HAVING part is defined, so HAVING is written
			// through the group by clause.
			if (_groupByClause.IsDefined || _groupByClause.Having.IsDefined)
			{
				writer.WriteLine();
				_groupByClause.WriteTo(writer);
			}
			if (_unions.Count > 0)
			{
				foreach (UnionClause union in _unions)
				{
					writer.WriteLine();
					union.WriteTo(writer);
				}
			}
			if (_orderByClause.IsDefined)
			{
				writer.WriteLine();
				_orderByClause.WriteTo(writer);
			}
			if (_withs.Count > 0)
			{
				foreach (WithClause with in _withs)
				{
					writer.WriteLine();
					with.WriteTo(writer);
				}
			}
			if (_returnClause != null)
			{
				writer.WriteLine();
				_returnClause.WriteTo(writer);
			}
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			var other = obj as SelectStatement;
			if (other == null)
			{
				return false;
			}
			// The counts are compared here so the loops below can index the other statement's
			// lists without going out of range.
			bool equals = (base.Equals(other)
			                && _selectClause.Equals(other._selectClause)
			                && _fromClause.Equals(other._fromClause)
			                && _whereClause.Equals(other._whereClause)
			                && _orderByClause.Equals(other._orderByClause)
			                && _groupByClause.Equals(other._groupByClause)
							&& _unions.Count == other._unions.Count
							&& _withs.Count == other._withs.Count
							&& _tag == other._tag);
			if (equals)
			{
				// Elements are compared by position, so the same unions in a different order make
				// the statements unequal.
				for (int i = 0; i < _unions.Count && equals; i++)
				{
					equals = (equals && _unions[i].Equals(other._unions[i]));
				}

				for (int i = 0; i < _withs.Count && equals; i++)
				{
					equals = (equals && _withs[i].Equals(other._withs[i]));
				}
			}
			if(equals)
			{
				// The return clause may be null on either side; two null returns count as equal.
				if (_returnClause == null)
				{
					equals = other.Return == null;
				}
				else
				{
					equals = _returnClause.Equals(other.Return);
				}
			}
			return equals;
		}

		public override int GetHashCode()
		{
			// Combines field hashes with multiply by 397 and XOR; every hashed field is also
			// compared in Equals, so equal statements get equal hashes.
			int result = _selectClause != null ? _selectClause.GetHashCode() : 0;
			result = (result * 397) ^ (_fromClause != null ? _fromClause.GetHashCode() : 0);
			result = (result * 397) ^ (_whereClause != null ? _whereClause.GetHashCode() : 0);
			result = (result * 397) ^ (_groupByClause != null ? _groupByClause.GetHashCode() : 0);
			result = (result * 397) ^ (_orderByClause != null ? _orderByClause.GetHashCode() : 0);
			result = (result * 397) ^ (_returnClause != null ? _returnClause.GetHashCode() : 0);
			result = (result * 397) ^ (_tag != null ? _tag.GetHashCode() : 0);
			// Unions never returns null here; the first read creates and caches the read-only
			// view.
			if (Unions != null)
			{
				foreach (UnionClause union in Unions)
				{
					result = (result * 397) ^ (union != null ? union.GetHashCode() : 0);
				}
			}

			if (Withs != null)
			{
				foreach (WithClause with in Withs)
				{
					result = (result * 397) ^ (with != null ? with.GetHashCode() : 0);
				}
			}

			return result;
		}

		/// <summary>
		/// Double dispatch: the visitor's overload for SelectStatement is chosen at compile time
		/// through this call.
		/// </summary>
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
