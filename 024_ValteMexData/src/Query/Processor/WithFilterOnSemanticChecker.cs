/*
 * Checks that a WITH FILTER ON condition uses only supported expression kinds.
 * VerifyFilterCondition walks the condition with a visitor that recurses through binary, unary and
 * list nodes, checks entity references against the filter entity's properties, and checks that
 * every parameter has a value in the current execution context. Any other node kind throws
 * ParserException.
 */
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// Each Visit returns its input node unchanged; the walk matters only for the exceptions it
    /// throws.
    /// </summary>
    internal class WithFilterOnSemanticChecker : DefaultSwqlExpressionVisitorOfT<SwqlExpression>
    {
        private readonly IEntityType _definingEntity;

        /// <param name="definingEntity">entity in which the WITH FILTER ON clause was declared</param>
        private WithFilterOnSemanticChecker(IEntityType definingEntity)
        {
            _definingEntity = definingEntity;
        }

        public static void VerifyFilterCondition(WithFilterOnClause withFilterOnClause, IEntityType filterEntity)
        {
            // The value returned by Accept is discarded; a valid condition simply returns.
            withFilterOnClause.FilterCondition.Accept(new WithFilterOnSemanticChecker(filterEntity));
        }

        internal override SwqlExpression Visit(BinaryExpression binary)
        {
            binary.Left.Accept(this);
            binary.Right.Accept(this);

            return binary;
        }

        internal override SwqlExpression Visit(UnaryExpression unary)
        {
            unary.Expression.Accept(this);

            return unary;
        }

        internal override SwqlExpression Visit(ConstantExpression literal)
        {
            // Constants are accepted as they are.
            return literal;
        }

        internal override SwqlExpression Visit(EntityExpression entity)
        {
            //Check that only properties of the defining entity are referenced by the predicate in the WITH FILTER ON clause
            if (entity.QualifiedEntity.Name != string.Empty)
            {
                throw new ParserException($"Only non-navigable properties of filter entity [{_definingEntity.FullName}] can be used, usage of [{entity.FullName}] is not supported");
            }

            //Check that the property exists on the defining entity
            if (_definingEntity.GetProperty(entity.Member, includeInherited: true) == null)
            {
                // Inherited properties count as existing, because the lookup includes them.
                throw new ParserException($"Only existing properties of filter entity [{_definingEntity.FullName}] can be used, property [{entity.FullName}] does not exist in schema");
            }

            return entity;
        }

        internal override SwqlExpression Visit(ExpressionListExpression expressionList)
        {
            foreach (var expression in expressionList.Expressions)
            {
                expression.Accept(this);
            }

            return expressionList;
        }

        internal override SwqlExpression Visit(ParameterExpression parameterExpression)
        {
            //Check that all the parameters are provided for the query (see how is it done in other expressions)
            if (!QueryExecutionContext.Current.Parameters.TryGetValue(parameterExpression.Name, out _))
            {
                // A missing parameter value is reported as QueryExecutionException, unlike the
                // other checks, which throw ParserException.
                throw new QueryExecutionException($"Value not provided for parameter @'{parameterExpression.Name}'.");
            }

            return parameterExpression;
        }

        internal override SwqlExpression VisitDefault(SwqlExpression node)
        {
            // Any node kind without an override above lands here and is rejected with its kind and
            // text.
            throw new ParserException($"Usage of {node.ExpressionKind} is not supported in WITH FILTER ON entity WHERE clause ({node})");
        }
    }
}
