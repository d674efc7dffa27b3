/*
 * Extension methods send each SWQL clause node, each clause collection and each LINQ expression to
 * the matching SwqlTreeVisitor method, so the visitor can walk the tree by calling Accept on any
 * child. A single clause is dispatched by switching on its Type tag, then casting it to the
 * concrete class. The visitor's result is cast back to the type the caller asked for. Null clauses
 * pass through as null without reaching the visitor.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace ValteMex.InformationService.Linq.SWQL
{

    public static class AcceptExtensions
    {
		public static ReadOnlyCollection<ColumnsClause> Accept(this ReadOnlyCollection<ColumnsClause> instance, SwqlTreeVisitor visitor)
		{
			return visitor.VisitColumns(instance);
		}

		public static ReadOnlyCollection<OrderByClause> Accept(this ReadOnlyCollection<OrderByClause> instance, SwqlTreeVisitor visitor)
		{
			return visitor.VisitOrderBys(instance);
		}

		public static ReadOnlyCollection<GroupByClause> Accept(this ReadOnlyCollection<GroupByClause> instance, SwqlTreeVisitor visitor)
		{
			return visitor.VisitGroupBy(instance);
		}


        public static Expression Accept(this Expression instance, SwqlTreeVisitor visitor){
			return visitor.Visit(instance);
        }

        /// <summary>
        /// The visitor may return a rewritten node, and the cast throws InvalidCastException if
        /// that node is not a T.
        /// </summary>
        public static T Accept<T>(this Expression instance, SwqlTreeVisitor visitor) where T : Expression
        {
			return (T)visitor.Visit(instance);
        }

        /// <summary>
        /// Dispatch trusts the Type tag and not the runtime class, so a tag that does not match the
        /// object's class fails at the cast inside the case.
        /// </summary>
        public static T Accept<T>(this Clause clause, SwqlTreeVisitor visitor) where T : Clause
		{
			if (clause == null) return null;

			switch (clause.Type)
			{
				case ClauseType.Select:
					return (T)visitor.VisitSelect((SelectClause)clause);
				case ClauseType.SourceEntity:
					return (T)visitor.VisitSourceEntity((SourceClause)clause);
				case ClauseType.Where:
					return (T)visitor.VisitWhere((WhereClause)clause);
				case ClauseType.Join:
					return (T)visitor.VisitJoin((JoinClause)clause);
				case ClauseType.OrderBy:
					return (T)visitor.VisitOrderBy((OrderByClause)clause);
				case ClauseType.Columns:
					return (T)visitor.VisitColumn((ColumnsClause)clause);
				case ClauseType.WithRows:
					return (T)visitor.VisitWithRows((WithRowsClause)clause);                
				// Any tag without a case above ends here; clause collections take the overloads
				// above instead.
				default:
					throw new ArgumentException("Unknown SWQL node");
			}
		}

        public static Clause Accept(this Clause instance, SwqlTreeVisitor visitor)
        {
            if (instance == null) return null;
            // The base Clause type accepts whatever node the visitor returns.
            return instance.Accept<Clause>(visitor);
        }
    }
}
