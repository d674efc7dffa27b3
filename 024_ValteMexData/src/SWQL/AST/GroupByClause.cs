/*
 * Models the GROUP BY part of a query as an ordered, read-only list of grouping sets plus a HAVING
 * condition. The HAVING condition is never null: it starts as an empty HavingExpression and is
 * replaced only by a non-null argument. IsDefined is true when at least one grouping set exists.
 * It controls whether GROUP BY text is written and whether the sets and HAVING are searched for
 * entity references. WriteTo chooses between the plain list form and the GROUPING SETS form, then
 * adds HAVING when that condition is defined. Equals and GetHashCode combine the sets, in order,
 * with the HAVING condition.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace ValteMex.Data.SWQL.AST
{
    internal class GroupByClause : SwqlExpression, IGroupByClause
    {
        public ReadOnlyCollection<GroupingSet> GroupingSets { get; }

        IEnumerable<IGroupingSet> IGroupByClause.GroupingSets => GroupingSets;

        IHavingExpression IGroupByClause.Having => Having;

        public bool IsDefined
        {
            get { return GroupingSets.Count > 0; }
        }

        public HavingExpression Having { get; } = new HavingExpression();

        /// <summary>
        /// Builds a clause with no grouping sets and an empty HAVING, so IsDefined is false and
        /// WriteTo writes nothing.
        /// </summary>
        internal GroupByClause()
            : base(ExpressionKind.GroupBy)
        {
            GroupingSets = new ReadOnlyCollection<GroupingSet>(new GroupingSet[0]);
        }

        public GroupByClause(IEnumerable<GroupingSet> groupingSets)
            : base(ExpressionKind.GroupBy)
        {
            if (groupingSets == null)
            {
                throw new ArgumentNullException("groupingSets");
            }
            // Takes a snapshot of the sequence, so later changes to the caller's collection do not
            // show up here.
            GroupingSets = groupingSets.ToList().AsReadOnly();
        }

        public GroupByClause(IEnumerable<GroupingSet> groupingSets, HavingExpression havingExpression) : this(groupingSets)
        {
            // A null HAVING argument keeps the empty default, which keeps Having non-null for
            // WriteTo, Equals and GetHashCode.
            if (havingExpression != null)
            {
                Having = havingExpression;
            }
        }

        internal override bool ReferencesEntity(string path)
        {
            // When no grouping sets exist, neither the sets nor Having are searched, and the
            // answer comes from the base class alone.
            if (IsDefined)
            {
                if (GroupingSets.Any(expression => expression.ReferencesEntity(path)))
                {
                    return true;
                }

                if (Having.ReferencesEntity(path))
                {
                    return true;
                }
            }
            return base.ReferencesEntity(path);
        }

        public override void WriteTo(TextWriter writer)
        {
            if (IsDefined)
            {
                writer.Write("GROUP BY ");
                // A single non-empty set is written as a plain list, for example GROUP BY a, b.
                // Several sets, or a single empty one, use the explicit form: sets (a) and (b)
                // give GROUP BY GROUPING SETS ((a), (b)), and one empty set gives GROUP BY
                // GROUPING SETS (()).
                if (GroupingSets.Count == 1 && GroupingSets[0].Expressions.Count > 0)
                {
                    GroupingSets[0].WriteTo(writer);
                }
                else
                {
                    writer.Write("GROUPING SETS (");
                    // Becomes true after the first set is written, so ", " separates the sets and
                    // no separator comes before the first one.
                    bool firstSet = false;
                    foreach (GroupingSet set in GroupingSets)
                    {
                        if (firstSet)
                        {
                            writer.Write(", ");
                        }
                        writer.Write("(");
                        set.WriteTo(writer);
                        writer.Write(")");
                        firstSet = true;
                    }
                    writer.Write(")");
                }
            }
            // HAVING is written even when there are no grouping sets; the line break before it is
            // added only when GROUP BY text came first.
            if (Having != null && Having.IsDefined)
            {
                if (IsDefined)
                {
                    writer.WriteLine();
                }
                Having.WriteTo(writer);
            }
        }

        public override bool Equals(object obj)
        {
            GroupByClause other = obj as GroupByClause;
            if (other == null)
            {
                return false;
            }

            // Sets are compared by position, so the same sets in a different order count as
            // unequal. The loop stops at the first pair that differs.
            bool res = base.Equals(other) && GroupingSets.Count == other.GroupingSets.Count &&
                       Having.Equals(other.Having);

            if (res)
            {
                for (int i = 0; i < GroupingSets.Count; i++)
                {
                    res = GroupingSets[i].Equals(other.GroupingSets[i]);
                    if (!res)
                    {
                        break;
                    }
                }
            }

            return res;
        }

        public override int GetHashCode()
        {
            // Overflow is fine, converts to negative int
            unchecked
            {
                // Each set's hash is folded in order as acc*397 ^ hash, starting from 0. Sets with
                // hashes a and b give (a*397)^b, and that value is then folded once more with the
                // HAVING hash.
                var setHash = GroupingSets.Aggregate(0, (acc, gs) => (acc * 397) ^ gs.GetHashCode());
                return (setHash * 397) ^ Having.GetHashCode();
            }
        }

        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }
            visitor.Visit(this);
        }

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
