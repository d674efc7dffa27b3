/*
 * Node classes of the SWQL query tree. Each concrete class passes its fixed ClauseType to the base
 * constructor, and AcceptExtensions switches on that tag to choose a visitor method. SelectClause
 * is the root: it links a source, an optional join and where clause, row, order and group
 * settings, projected columns, and flags such as Count, Any and Distinct. Properties have public
 * setters, so a visitor can change nodes in place. QueryStringWithParams pairs a query string with
 * a dictionary of named parameter values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace ValteMex.InformationService.Linq.SWQL
{
	public abstract class Clause
	{
		/// <summary>
		/// This is a public field, not a property, so it can be reassigned after construction; it
		/// must stay in step with the concrete class, because dispatch casts by this tag.
		/// </summary>
		public ClauseType Type;

		protected Clause(ClauseType type)
		{
			this.Type = type;
		}
	}

	public class ColumnsClause : Clause
	{
		private string name;
		private Expression expression;


		/// <summary>
		/// The constructor is internal, so only this assembly creates column nodes.
		/// </summary>
		internal ColumnsClause(string name, Expression expression)
			: base(ClauseType.Columns)
		{
			this.name = name;
			this.expression = expression;
		}

		internal string Name
		{
			get { return name; }
			set { name = value; }
		}

		internal Expression Expression
		{
			get { return expression; }
			set { expression = value; }
		}
	}

	public class GroupByClause : Clause
	{
		Expression groupBy;

		public GroupByClause(Expression groupBy)
			: base(ClauseType.GroupBy)
		{
			this.groupBy = groupBy;
		}

		internal Expression GroupBy
		{
			get { return groupBy; }
			set { groupBy = value; }
		}
	}

	public class JoinClause : Clause
	{
		public JoinClause()
			: base(ClauseType.Join)
		{
		}

		public string Alias { get; set; }

		public Type ResultType { get; set; }

		public JoinType Kind { get; set; }
		
		/// <summary>
		/// This is typed as Clause, so it can hold any node kind, such as a SourceClause or a
		/// nested SelectClause.
		/// </summary>
		public Clause Join { get; set; }

		public Expression Condition { get; set; }
	}

	public class OrderByClause : Clause
	{
		public OrderByClause()
			: base(ClauseType.OrderBy)
		{
		}
		public OrderType OrderType { get; set; }

		public Expression Expr { get; set; }
	}

	public class SelectClause : Clause
	{
		public Type ResultType { get; set; }

        public Expression Projection { get; set; }

		public SelectClause()
			: base(ClauseType.Select)
		{
		}

		/// <summary>
		/// Nullable, so "not set" is kept apart from an explicit 0.
		/// </summary>
		public int? Top { get; set; }

		public int? WithLimitation { get; set; }
		public bool Count { get; set; }
		public bool Any { get; set; }

		public string Alias { get; set; }

		public ReadOnlyCollection<ColumnsClause> Columns { get; set; }

		/// <summary>
		/// This is typed as Clause, so the source may be an entity or another select.
		/// </summary>
		public Clause From { get; set; }

		public JoinClause Join { get; set; }

		public WhereClause Where { get; set; }

		public WithRowsClause WithRows { get; set; }

		public ReadOnlyCollection<OrderByClause> OrderBy { get; set; }

		public ReadOnlyCollection<GroupByClause> GroupBy { get; set; }

		public bool AsLeftJoin { get; set; }

		public bool Distinct { get; set; }
	}

	public class SourceClause : Clause
	{
		public Type ResultType { get; set; }

		public string EntityType { get; set; }

		public bool WithNoLock { get; set; }

		public bool WithAllFeatures { get; set; }

		public string Alias { get; set; }

		public SourceClause()
			: base(ClauseType.SourceEntity)
		{

		}
	}

	public class QueryStringWithParams
	{
		public string QueryString { get; set; }
		/// <summary>
		/// This is not initialised here, so it stays null until a caller assigns a dictionary.
		/// </summary>
		public Dictionary<string, object> QueryParameters { get; set; }
	}
}
