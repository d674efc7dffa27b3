/*
 * Provides two base visitors, one without a result and one returning T, that walk an entire SWQL
 * syntax tree depth first and do nothing else. A subclass can override only the overloads for the
 * nodes it cares about and still reach every nested node. Each overload calls Accept on a node's
 * children in a fixed order, and Accept routes back to the matching overload, including any
 * override. Optional children are null-checked, while children that the node constructors require
 * are visited directly. The generic visitor returns default(T) from every overload and discards
 * what its children return, so a subclass that needs results must combine them itself.
 */
namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public class DefaultExpressionVisitor : ExpressionVisitor
    {
        /// <summary>
        /// Only the condition is walked; IndicationType is not visited here.
        /// </summary>
        public override void Visit( EventSubscriptionQuery eventSubscriptionQuery )
        {
            if ( eventSubscriptionQuery.Condition != null )
                eventSubscriptionQuery.Condition.Accept(this);
        }

        /// <summary>
        /// The order is condition, then each include, then the within clause; this overload does
        /// not visit EntityType.
        /// </summary>
        public override void Visit( ChangeSubscriptionQuery changeSubscriptionQuery )
        {
            if ( changeSubscriptionQuery.Condition != null )
                changeSubscriptionQuery.Condition.Accept(this);

            if ( changeSubscriptionQuery.IncludeExpressions != null )
            {
                foreach ( IncludeExpression includeExpression in changeSubscriptionQuery.IncludeExpressions )
                {
                    includeExpression.Accept(this);
                }
            }

            if ( changeSubscriptionQuery.WithinClause != null )
                changeSubscriptionQuery.WithinClause.Accept(this);

        }

        public override void Visit( ConditionSubscriptionQuery conditionSubscriptionQuery )
        {
            // No null test is needed, because the ConditionSubscriptionQuery constructor rejects a
            // null clause.
            conditionSubscriptionQuery.ConditionClause.Accept( this );

            if ( conditionSubscriptionQuery.IncludeExpressions != null )
            {
                foreach ( IncludeExpression includeExpression in conditionSubscriptionQuery.IncludeExpressions )
                {
                    includeExpression.Accept(this);
                }
            }
        }

        public override void Visit( ConditionClause conditionClause )
        {
            // Sources needs no null test, because the ConditionClause constructor rejects null and
            // copies the sequence to an array.
            foreach ( SourceExpression source in conditionClause.Sources )
            {
                source.Accept(this);
            }

            if ( conditionClause.Filter != null )
                conditionClause.Filter.Accept(this);

            // Filter, GroupedBy and Having may each be null, because the ConditionClause
            // constructor accepts null for each of them.
            if ( conditionClause.GroupedBy != null )
            {
                foreach ( PropertyExpression propertyExpression in conditionClause.GroupedBy )
                {
                    propertyExpression.Accept(this);
                }
            }
            if ( conditionClause.Having != null )
                conditionClause.Having.Accept(this);
        }

        /// <summary>
        /// The entity is visited first, then the optional within clause, then the optional
        /// correlation expression.
        /// </summary>
        public override void Visit( SourceExpression sourceExpression )
        {
            sourceExpression.Entity.Accept(this);

            if ( sourceExpression.WithinClause != null )
                sourceExpression.WithinClause.Accept(this);

            if ( sourceExpression.CorrelationExpression != null )
                sourceExpression.CorrelationExpression.Accept(this);
        }

        /// <summary>
        /// A within clause has no children to walk here, so this overload is a leaf.
        /// </summary>
        public override void Visit( WithinClause withinClause )
        {

        }

        public override void Visit( BinaryExpression binaryExpression )
        {
            // Left is visited before right; BinaryExpression guarantees that neither operand is
            // null.
            binaryExpression.LeftOperand.Accept(this);
            binaryExpression.RightOperand.Accept(this);
        }

        public override void Visit( UnaryExpression unaryExpression )
        {
            unaryExpression.Operand.Accept(this);
        }

        public override void Visit( EventExpression eventExpression )
        {
            // Subject is null when the EventExpression was built with only an event.
            if ( eventExpression.Subject != null )
                eventExpression.Subject.Accept(this);
        }

        /// <summary>
        /// Constants are leaves. NullConstantExpression has its own overload because its Accept
        /// passes the derived type.
        /// </summary>
        public override void Visit( ConstantExpression constantExpression )
        {

        }

        public override void Visit( NullConstantExpression nullConstantExpression )
        {

        }

        public override void Visit( EntityExpression entityExpression )
        {
            entityExpression.Name.Accept(this);
        }

        public override void Visit( NestedSubscriptionExpression nestedSubscriptionExpression )
        {
            // A nested subscription is dispatched here rather than to the EntityExpression
            // overload, yet by default it is walked the same way, through its name.
            nestedSubscriptionExpression.Name.Accept(this);
        }

        public override void Visit( PropertyExpression propertyExpression )
        {
            propertyExpression.Name.Accept(this);
        }

        public override void Visit( FunctionExpression functionExpression )
        {
            // FunctionExpression rejects null arguments and stores the sequence as passed, so the
            // sequence is enumerated again each time the tree is visited.
            foreach ( Expression argument in functionExpression.Arguments )
            {
                argument.Accept(this);
            }
        }

        public override void Visit( IncludeExpression includeExpression )
        {
            // Only the wrapped expression is visited; the alias string is not.
            includeExpression.Expression.Accept(this);
        }

        public override void Visit( QualifiedName qualifiedName )
        {
            // Walks up the chain of prefixes, one Accept per prefix, until a prefix is null.
            if ( qualifiedName.Prefix != null)
                qualifiedName.Prefix.Accept(this);
        }
    }

    /// <summary>
    /// Mirrors the visitor above, except that the change subscription overload also visits
    /// EntityType. Every overload returns default(T), and the results of child visits are thrown
    /// away.
    /// </summary>
    public class DefaultExpressionVisitor<T> : ExpressionVisitor<T>
    {
        public override T Visit( EventSubscriptionQuery eventSubscriptionQuery )
        {
            if ( eventSubscriptionQuery.Condition != null )
                eventSubscriptionQuery.Condition.Accept(this);
            // The condition's result is discarded and default(T) is returned; override to combine
            // child results.
            return default(T);
        }

        public override T Visit( ChangeSubscriptionQuery changeSubscriptionQuery )
        {
            // Unlike the visitor without a result, this one visits EntityType first.
            changeSubscriptionQuery.EntityType.Accept(this);
            if ( changeSubscriptionQuery.Condition != null )
                changeSubscriptionQuery.Condition.Accept(this);

            if ( changeSubscriptionQuery.IncludeExpressions != null )
            {
                foreach ( IncludeExpression includeExpression in changeSubscriptionQuery.IncludeExpressions )
                {
                    includeExpression.Accept(this);
                }
            }

            if ( changeSubscriptionQuery.WithinClause != null )
                changeSubscriptionQuery.WithinClause.Accept(this);
            return default(T);
        }

        public override T Visit( ConditionSubscriptionQuery conditionSubscriptionQuery )
        {
            conditionSubscriptionQuery.ConditionClause.Accept( this );

            if ( conditionSubscriptionQuery.IncludeExpressions != null )
            {
                foreach ( IncludeExpression includeExpression in conditionSubscriptionQuery.IncludeExpressions )
                {
                    includeExpression.Accept(this);
                }
            }
            return default(T);
        }

        public override T Visit( ConditionClause conditionClause )
        {
            foreach ( SourceExpression source in conditionClause.Sources )
            {
                source.Accept(this);
            }

            if ( conditionClause.Filter != null )
                conditionClause.Filter.Accept(this);

            if ( conditionClause.GroupedBy != null )
            {
                foreach ( PropertyExpression propertyExpression in conditionClause.GroupedBy )
                {
                    propertyExpression.Accept(this);
                }
            }
            if ( conditionClause.Having != null )
                conditionClause.Having.Accept(this);
            return default(T);
        }

        public override T Visit( SourceExpression sourceExpression )
        {
            sourceExpression.Entity.Accept(this);

            if ( sourceExpression.WithinClause != null )
                sourceExpression.WithinClause.Accept(this);

            if ( sourceExpression.CorrelationExpression != null )
                sourceExpression.CorrelationExpression.Accept(this);
            return default(T);
        }

        public override T Visit( WithinClause withinClause )
        {
            // Leaf overloads such as this one simply return default(T), for example 0 when T is
            // int.
            return default(T);
        }

        public override T Visit( BinaryExpression binaryExpression )
        {
            binaryExpression.LeftOperand.Accept(this);
            binaryExpression.RightOperand.Accept(this);
            // Both operand results are discarded, so with T as bool every binary node yields false
            // unless overridden.
            return default(T);
        }

        public override T Visit( UnaryExpression unaryExpression )
        {
            unaryExpression.Operand.Accept(this);
            return default(T);
        }

        public override T Visit( EventExpression eventExpression )
        {
            if ( eventExpression.Subject != null )
                eventExpression.Subject.Accept(this);
            return default(T);
        }

        public override T Visit( ConstantExpression constantExpression )
        {
            return default(T);
        }

        public override T Visit( NullConstantExpression nullConstantExpression )
        {
            return default(T);
        }

        public override T Visit( EntityExpression entityExpression )
        {
            entityExpression.Name.Accept(this);
            return default(T);
        }

        public override T Visit( NestedSubscriptionExpression nestedSubscriptionExpression )
        {
            nestedSubscriptionExpression.Name.Accept(this);
            return default(T);
        }

        public override T Visit( PropertyExpression propertyExpression )
        {
            propertyExpression.Name.Accept(this);
            return default(T);
        }

        public override T Visit( FunctionExpression functionExpression )
        {
            foreach ( Expression argument in functionExpression.Arguments )
            {
                argument.Accept(this);
            }
            return default(T);
        }

        public override T Visit( IncludeExpression includeExpression )
        {
            includeExpression.Expression.Accept(this);
            return default(T);
        }

        public override T Visit( QualifiedName qualifiedName )
        {
            if ( qualifiedName.Prefix != null)
                qualifiedName.Prefix.Accept(this);
            return default(T);
        }
    }
}
