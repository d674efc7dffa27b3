/*
 * Holds the parts of a condition clause: a required list of sources, an optional filter, optional
 * grouping properties and an optional having expression.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public class ConditionClause : Expression
    {
        public ConditionClause( IEnumerable<SourceExpression> sources, Expression filter, IEnumerable<PropertyExpression> groupedBy, Expression having)
        {
            if ( sources == null )
                throw new ArgumentNullException( "sources" );

            // Sources is copied to an array at construction. GroupedBy keeps the caller's sequence
            // as given, so it may be enumerated again on every walk.
            Sources = sources.ToArray();
            Filter = filter;
            GroupedBy = groupedBy;
            Having = having;
        }

        public IEnumerable<SourceExpression> Sources { get; private set; }
        public Expression Filter {get; private set;}
        public IEnumerable<PropertyExpression> GroupedBy { get; private set; }
        public Expression Having { get; private set; }

        [DebuggerHidden]
        public override void Accept( ExpressionVisitor expressionVisitor )
        {
            expressionVisitor.Visit(this);
        }

        [DebuggerHidden]
        public override T Accept<T>( ExpressionVisitor<T> expressionVisitor )
        {
            return expressionVisitor.Visit(this);
        }
    }
}
