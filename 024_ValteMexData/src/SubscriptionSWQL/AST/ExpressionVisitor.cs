/*
 * Declares the two visitor contracts for the SWQL syntax tree: one whose overloads return nothing
 * and one whose overloads return a T. Each has one Visit overload for each of the 17 node types.
 * Nodes call these from their Accept methods with this typed as the concrete class, so the
 * overload is chosen by the node's real type. A direct Visit call on a ConstantExpression variable
 * holding a NullConstantExpression would instead pick the ConstantExpression overload. Adding a
 * node type means adding an overload to both classes and to every concrete visitor, such as
 * DefaultExpressionVisitor.
 */
namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public abstract class ExpressionVisitor
    {
        public abstract void Visit(EventSubscriptionQuery eventSubscriptionQuery);
        public abstract void Visit(ChangeSubscriptionQuery changeSubscriptionQuery);
        public abstract void Visit(ConditionSubscriptionQuery conditionSubscriptionQuery);
        public abstract void Visit(ConditionClause conditionClause);
        public abstract void Visit(SourceExpression sourceExpression);
        public abstract void Visit(WithinClause withinClause);
        public abstract void Visit(BinaryExpression binaryExpression);
        public abstract void Visit(UnaryExpression unaryExpression);
        public abstract void Visit(EventExpression eventExpression);
        public abstract void Visit(ConstantExpression constantExpression);
        /// <summary>
        /// NullConstantExpression derives from ConstantExpression but gets its own overload, so a
        /// visitor can tell the NULL keyword from other literals.
        /// </summary>
        public abstract void Visit(NullConstantExpression nullConstantExpression);
        public abstract void Visit(EntityExpression entityExpression);
        /// <summary>
        /// NestedSubscriptionExpression likewise has its own overload, apart from EntityExpression,
        /// its base.
        /// </summary>
        public abstract void Visit(NestedSubscriptionExpression nestedSubscriptionExpression);
        public abstract void Visit(PropertyExpression propertyExpression);
        public abstract void Visit(FunctionExpression functionExpression);
        public abstract void Visit(IncludeExpression includeExpression);
        public abstract void Visit(QualifiedName qualifiedName);
    }

    public abstract class ExpressionVisitor<T>
    {
        public abstract T Visit(EventSubscriptionQuery eventSubscriptionQuery);
        public abstract T Visit(ChangeSubscriptionQuery changeSubscriptionQuery);
        public abstract T Visit(ConditionSubscriptionQuery conditionSubscriptionQuery);
        public abstract T Visit(ConditionClause conditionClause);
        public abstract T Visit(SourceExpression sourceExpression);
        public abstract T Visit(WithinClause withinClause);
        public abstract T Visit(BinaryExpression binaryExpression);
        public abstract T Visit(UnaryExpression unaryExpression);
        public abstract T Visit(EventExpression eventExpression);
        public abstract T Visit(ConstantExpression constantExpression);
        public abstract T Visit(NullConstantExpression nullConstantExpression);
        public abstract T Visit(EntityExpression entityExpression);
        public abstract T Visit(NestedSubscriptionExpression nestedSubscriptionExpression);
        public abstract T Visit(PropertyExpression propertyExpression);
        public abstract T Visit(FunctionExpression functionExpression);
        public abstract T Visit(IncludeExpression includeExpression);
        public abstract T Visit(QualifiedName qualifiedName);
    }
}
