/*
 * Holds one grouping set: an ordered, read-only list of expressions to group by, checked so that
 * no element is itself an AggregateExpression or a SelectStatement. GroupByClause writes each set
 * through WriteTo and uses its Expressions count to choose its output form. Equality is by
 * position over the expressions, and the hash folds their hashes in order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace ValteMex.Data.SWQL.AST
{
    internal class GroupingSet : SwqlExpression, IGroupingSet
    {
        public ReadOnlyCollection<SwqlExpression> Expressions { get; }

        IEnumerable<ISwqlExpression> IGroupingSet.Expressions => Expressions;

        /// <summary>
        /// Builds an empty set, which GroupByClause writes as ().
        /// </summary>
        public GroupingSet()
            : base(ExpressionKind.GroupingSet)
        {
            Expressions = new ReadOnlyCollection<SwqlExpression>(new SwqlExpression[0]);
        }

        public GroupingSet(IEnumerable<SwqlExpression> expressions)
            : base(ExpressionKind.GroupingSet)
        {
            if (expressions == null)
            {
                throw new ArgumentNullException("expressions");
            }
            // The sequence is copied into a list before the check, so it is enumerated only once
            // and the check runs over the stored elements. An empty sequence passes.
            Expressions = expressions.ToList().AsReadOnly();
            if (!Expressions.All(IsValidGroupingExpression))
            {
                throw new ArgumentException("Cannot use an aggregate or a subquery in a GROUP BY clause", "expressions");
            }
        }

        private static bool IsValidGroupingExpression(SwqlExpression expression)
        {
            // Only the top-level type is checked. An expression that merely contains an aggregate,
            // such as a function call taking one as an argument, passes, and so does a null
            // element.
            return !(expression is AggregateExpression || expression is SelectStatement);
        }

        internal override bool ReferencesEntity(string path)
        {
            if (Expressions.Any(expression => expression.ReferencesEntity(path)))
            {
                return true;
            }
            return base.ReferencesEntity(path);
        }

        public override void WriteTo(TextWriter writer)
        {
            // Becomes true after the first expression, so ", " goes between elements; an empty set
            // writes nothing.
            bool first = false;
            foreach (SwqlExpression expression in Expressions)
            {
                if (first)
                {
                    writer.Write(", ");
                }
                expression.WriteTo(writer);
                first = true;
            }
        }

        public override bool Equals(object obj)
        {
            GroupingSet other = obj as GroupingSet;
            if (other == null)
            {
                return false;
            }

            // The count test lets sets of different lengths fail before SequenceEqual walks the
            // elements, comparing each pair with Equals.
            return base.Equals(other) && Expressions.Count == other.Expressions.Count &&
                   Expressions.SequenceEqual(other.Expressions);
        }

        public override int GetHashCode()
        {
            // Overflow is fine, converts to negative int
            unchecked
            {
                // Folds each element hash as acc*397 ^ hash, starting from 0, so an empty set
                // hashes to 0. Base state is not mixed in.
                return Expressions.Aggregate(0, (acc, expr) => (acc * 397) ^ expr.GetHashCode());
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
