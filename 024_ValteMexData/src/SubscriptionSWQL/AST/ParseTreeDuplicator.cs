/*
 * Rewrites subscription query trees bottom-up by visiting each child and rebuilding a node only
 * when a child result differs from the original child. When nothing differs, the node itself is
 * returned, and leaf overrides return their input, so an unchanged tree comes back as the same
 * shared objects, not a copy. A null child result means the child should be removed: lists drop
 * it, a binary node collapses to its other operand, qualified names and events lose their prefix
 * or subject, and unary, include, entity, property and function nodes pass the null upward. Scalar
 * fields such as aliases, operators and keys are copied across unvisited.
 */
using ValteMex.Data.SubscriptionSWQL.AST;
using System.Collections.Generic;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    /// <summary>
    /// Each Visit returns the replacement Expression for its node, so a caller starts with
    /// query.Accept(this) and receives the root of the rewritten tree.
    /// </summary>
    public class ParseTreeDuplicator : DefaultExpressionVisitor<Expression>
    {
        public override Expression Visit(EventSubscriptionQuery eventSubscriptionQuery)
        {
            // Set when any child result differs from its original; it alone decides between
            // returning the input and building a new node.
            bool changed = false;

            Expression condition = null;
            if (eventSubscriptionQuery.Condition != null)
            {
                condition = eventSubscriptionQuery.Condition.Accept(this);
                changed |= (eventSubscriptionQuery.Condition != condition);
            }

            // A null include list stays null in a rebuilt query, while an empty list is rebuilt as
            // a new empty list.
            List<IncludeExpression> includeExpressions = null;
            if (eventSubscriptionQuery.IncludeExpressions != null)
            {
                includeExpressions = new List<IncludeExpression>();
                foreach (IncludeExpression include in eventSubscriptionQuery.IncludeExpressions)
                {
                    var includeExpression = include.Accept(this) as IncludeExpression;
                    // An include whose visit returns null also counts as a change and is skipped,
                    // so three includes with one removed rebuild the query with two.
                    changed |= (includeExpression != include);
                    if (includeExpression != null)
                    {
                        includeExpressions.Add(includeExpression);
                    }
                }
            }

            if (!changed)
            {
                return eventSubscriptionQuery;
            }

            // Both the condition and the include expressions are visited here.
            return new EventSubscriptionQuery(eventSubscriptionQuery.IndicationType, condition, includeExpressions);
        }

        /// <summary>
        /// Besides the condition and includes, the WITHIN clause is visited; EntityType and
        /// Retroactive are copied unchanged.
        /// </summary>
        public override Expression Visit(ChangeSubscriptionQuery changeSubscriptionQuery)
        {
            bool changed = false;

            Expression condition = null;
            if (changeSubscriptionQuery.Condition != null)
            {
                condition = changeSubscriptionQuery.Condition.Accept(this);
                changed |= (changeSubscriptionQuery.Condition != condition);
            }

            List<IncludeExpression> includeExpressions = null;
            if (changeSubscriptionQuery.IncludeExpressions != null)
            {
                includeExpressions = new List<IncludeExpression>();
                foreach (IncludeExpression include in changeSubscriptionQuery.IncludeExpressions)
                {
                    var includeExpression = include.Accept(this) as IncludeExpression;
                    changed |= (includeExpression != include);
                    if (includeExpression != null)
                    {
                        includeExpressions.Add(includeExpression);
                    }
                }
            }

            WithinClause withinClause = null;
            if (changeSubscriptionQuery.WithinClause != null)
            {
                // A direct cast is used here, so a visit result that is not a WithinClause throws
                // InvalidCastException, while a null result passes through.
                withinClause = (WithinClause)changeSubscriptionQuery.WithinClause.Accept(this);
                changed |= (changeSubscriptionQuery.WithinClause != withinClause);
            }

            if (!changed)
            {
                return changeSubscriptionQuery;
            }

            // This constructor takes the includes before the condition, an order different from
            // the EventSubscriptionQuery constructor.
            return new ChangeSubscriptionQuery(changeSubscriptionQuery.EntityType, includeExpressions, condition, changeSubscriptionQuery.Retroactive, withinClause);
        }

        public override Expression Visit(ConditionSubscriptionQuery conditionSubscriptionQuery)
        {
            bool changed = false;

            // ConditionClause is visited without a null check, so the query must always carry one.
            var conditionClause = conditionSubscriptionQuery.ConditionClause.Accept(this) as ConditionClause;
            changed |= (conditionClause != conditionSubscriptionQuery.ConditionClause);

            List<IncludeExpression> includeExpressions = null;
            if (conditionSubscriptionQuery.IncludeExpressions != null)
            {
                includeExpressions = new List<IncludeExpression>();
                foreach (IncludeExpression include in conditionSubscriptionQuery.IncludeExpressions)
                {
                    var includeExpression = include.Accept(this) as IncludeExpression;
                    changed |= (includeExpression != include);
                    if (includeExpression != null)
                    {
                        includeExpressions.Add(includeExpression);
                    }
                }
            }

            if (!changed)
            {
                return conditionSubscriptionQuery;
            }

            return new ConditionSubscriptionQuery(conditionClause, includeExpressions);
        }

        /// <summary>
        /// Sources is enumerated without a null check, and every result is appended, whereas null
        /// group-by entries are dropped; Filter and Having stay null when absent.
        /// </summary>
        public override Expression Visit(ConditionClause conditionClause)
        {
            bool changed = false;

            var sources = new List<SourceExpression>();
            foreach (SourceExpression source in conditionClause.Sources)
            {
                var sourceExpression = source.Accept(this) as SourceExpression;
                changed |= sourceExpression != source;
                sources.Add(sourceExpression);
            }

            Expression filter = null;
            if (conditionClause.Filter != null)
            {
                filter = conditionClause.Filter.Accept(this);
                changed |= (filter != conditionClause.Filter);
            }

            List<PropertyExpression> groupedBy = null;
            if (conditionClause.GroupedBy != null)
            {
                groupedBy = new List<PropertyExpression>();
                foreach (PropertyExpression prop in conditionClause.GroupedBy)
                {
                    var groupedByProperty = prop.Accept(this) as PropertyExpression;
                    changed |= (groupedByProperty != prop);
                    if (groupedByProperty != null)
                    {
                        groupedBy.Add(groupedByProperty);
                    }
                }
            }

            Expression having = null;
            if (conditionClause.Having != null)
            {
                having = conditionClause.Having.Accept(this);
                changed |= (having != conditionClause.Having);
            }

            if (!changed)
            {
                return conditionClause;
            }

            // The new clause gets freshly built lists even for the parts that did not change.
            return new ConditionClause(sources, filter, groupedBy, having);
        }

        /// <summary>
        /// Entity is always visited; the WITHIN clause and the correlation expression are visited
        /// only when present, and Alias is carried over as is.
        /// </summary>
        public override Expression Visit(SourceExpression sourceExpression)
        {
            bool changed = false;

            var entity = sourceExpression.Entity.Accept(this) as EntityExpression;
            changed |= (entity != sourceExpression.Entity);

            WithinClause withinClause = null;
            if (sourceExpression.WithinClause != null)
            {
                withinClause = sourceExpression.WithinClause.Accept(this) as WithinClause;
                changed |= (withinClause != sourceExpression.WithinClause);
            }

            Expression correlationExpression = null;
            if (sourceExpression.CorrelationExpression != null)
            {
                correlationExpression = sourceExpression.CorrelationExpression.Accept(this);
                changed |= (correlationExpression != sourceExpression.CorrelationExpression);
            }

            if (!changed)
            {
                return sourceExpression;
            }

            return new SourceExpression(entity, sourceExpression.Alias, withinClause, correlationExpression);
        }

        public override Expression Visit(BinaryExpression binaryExpression)
        {
            Expression left = binaryExpression.LeftOperand.Accept(this);
            Expression right = binaryExpression.RightOperand.Accept(this);

            // Checking for an unchanged node first avoids allocating a new node for the common
            // case.
            if ((left == binaryExpression.LeftOperand) && (right == binaryExpression.RightOperand))
            {
                return binaryExpression;
            }

            if ((left == null) || (right == null))
            {
                // If the right operand was removed, the result is just the left one, so (a AND b)
                // with b removed becomes a; with both removed, null is returned.
                return left ?? right;
            }

            return new BinaryExpression(binaryExpression.Operator, left, right);
        }

        public override Expression Visit(UnaryExpression unaryExpression)
        {
            Expression operand = unaryExpression.Operand.Accept(this);

            if (operand == unaryExpression.Operand)
            {
                return unaryExpression;
            }

            if (operand == null)
            {
                // Without an operand the whole unary node is removed, since UnaryExpression
                // rejects a null operand.
                return null;
            }

            return new UnaryExpression(unaryExpression.Operator, operand);
        }

        public override Expression Visit(ConstantExpression constantExpression)
        {
            return constantExpression;
        }

        public override Expression Visit(IncludeExpression includeExpression)
        {
            // The null check comes before the comparison, so a removed inner expression removes
            // the whole include.
            Expression accept = includeExpression.Expression.Accept(this);
            if (accept == null)
            {
                return null;
            }

            if (accept == includeExpression.Expression)
            {
                return includeExpression;
            }

            return new IncludeExpression(accept, includeExpression.Alias);
        }

        public override Expression Visit(FunctionExpression functionExpression)
        {
            bool changed = false;

            List<Expression> arguments = null;
            if (functionExpression.Arguments != null)
            {
                arguments = new List<Expression>();
                foreach (Expression argument in functionExpression.Arguments)
                {
                    Expression newArgument = argument.Accept(this);
                    // Removing any argument removes the whole call: f(x, y) with y removed yields
                    // null instead of f(x).
                    if (newArgument == null)
                    {
                        return null;
                    }
                    changed |= newArgument != argument;
                    arguments.Add(newArgument);
                }
            }

            if (!changed)
            {
                return functionExpression;
            }

            return new FunctionExpression(functionExpression.FunctionName, arguments);
        }

        public override Expression Visit(NullConstantExpression nullConstantExpression)
        {
            return nullConstantExpression;
        }

        public override Expression Visit(EntityExpression entityExpression)
        {
            // Names that are not QualifiedName results turn into null through the as cast and so
            // remove the entity.
            var name = entityExpression.Name.Accept(this) as QualifiedName;

            if (name == entityExpression.Name)
            {
                return entityExpression;
            }

            if (name == null)
            {
                return null;
            }

            return new EntityExpression(name);
        }

        /// <summary>
        /// NestedSubscriptionKey is copied unchanged; only the name is visited.
        /// </summary>
        public override Expression Visit(NestedSubscriptionExpression nestedSubscriptionExpression)
        {
            var name = nestedSubscriptionExpression.Name.Accept(this) as QualifiedName;

            if (name == nestedSubscriptionExpression.Name)
            {
                return nestedSubscriptionExpression;
            }

            return new NestedSubscriptionExpression(nestedSubscriptionExpression.NestedSubscriptionKey, name);
        }

        public override Expression Visit(PropertyExpression propertyExpression)
        {
            var name = propertyExpression.Name.Accept(this) as QualifiedName;

            if (name == propertyExpression.Name)
            {
                return propertyExpression;
            }

            if (name == null)
            {
                return null;
            }

            return new PropertyExpression(name);
        }

        public override Expression Visit(QualifiedName qualifiedName)
        {
            // Recursion walks down the prefix chain: for a.b.c it visits a.b, then a, whose null
            // prefix equals its own, so each level returns itself.
            QualifiedName newPrefix = qualifiedName.Prefix != null ? qualifiedName.Prefix.Accept(this) as QualifiedName : null;

            if (newPrefix == qualifiedName.Prefix)
            {
                return qualifiedName;
            }

            if (newPrefix == null)
            {
                // A removed prefix leaves only the last part, so a.b.c with a.b removed becomes
                // the unqualified name c.
                return new QualifiedName(qualifiedName.Name);
            }

            return new QualifiedName(newPrefix, qualifiedName.Name);
        }

        public override Expression Visit(WithinClause withinClause)
        {
            // A WITHIN clause holds only a TimeSpan and has no children to visit, so it is
            // returned unchanged.
            return withinClause;
        }

        public override Expression Visit(EventExpression eventExpression)
        {
            // Subject is optional; a result that is not a SchemaObjectExpression becomes null
            // through the as cast and is dropped.
            var subject = eventExpression.Subject != null ? eventExpression.Subject.Accept(this) as SchemaObjectExpression : null;

            if (subject == eventExpression.Subject)
            {
                return eventExpression;
            }

            if (subject == null)
            {
                // Dropping the subject keeps the event, which is rebuilt without a subject instead
                // of being removed.
                return new EventExpression(eventExpression.Event);
            }

            return new EventExpression(subject, eventExpression.Event);
        }
    }
}
