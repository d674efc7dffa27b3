using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.ExpressionDefinition;
using ValteMex.InformationService.Linq.SWQL;

namespace ValteMex.InformationService.Linq.Helpers
{
    public static class Evaluator
    {
        /// <summary>
        /// Performs evaluation & replacement of independent sub-trees
        /// </summary>
        /// <param name="expression">The root of the expression tree.</param>
        /// <param name="fnCanBeEvaluated">A function that decides whether a given expression node can be part of the local function.</param>
        /// <returns>A new tree with sub-trees evaluated and replaced.</returns>
        public static Expression PartialEval(Expression expression, Func<Expression, bool> fnCanBeEvaluated)
        {
            // Two passes: the nominator marks evaluable nodes bottom-up, then the evaluator
            // replaces the topmost marked nodes top-down.
            return new SubtreeEvaluator(new Nominator(fnCanBeEvaluated).Nominate(expression)).Eval(expression);
        }

        /// <summary>
        /// Performs evaluation & replacement of independent sub-trees
        /// </summary>
        /// <param name="expression">The root of the expression tree.</param>
        /// <returns>A new tree with sub-trees evaluated and replaced.</returns>
        public static Expression PartialEval(Expression expression)
        {
            return PartialEval(expression, CanBeEvaluatedLocally);
        }

        private static bool CanBeEvaluatedLocally(Expression expression)
        {
            var member = expression as MethodCallExpression;
            
            // Calls on query operators and query-language functions must stay in the tree for
            // translation, so they and everything above them are never evaluated locally.
            if (member?.Method.DeclaringType != null)
            {
                if (member.Method.DeclaringType.Name == "Queryable" 
                    || member.Method.DeclaringType.Name == "QueryExtensions" 
                    || member.Method.DeclaringType == typeof(SwqlFunctions))
                {
                    return false;
                }
            }            
            // Parameters depend on query data, so any subtree containing one is kept.
            return expression.NodeType != ExpressionType.Parameter;
        }

        /// <summary>
        /// Evaluates & replaces sub-trees when first candidate is reached (top-down)
        /// </summary>
        private class SubtreeEvaluator : SwqlTreeVisitor
        {
            HashSet<Expression> candidates;

            internal SubtreeEvaluator(HashSet<Expression> candidates)
            {
                this.candidates = candidates;
            }

            internal Expression Eval(Expression exp)
            {
                return base.Visit(exp);
            }

            public override Expression Visit(Expression exp)
            {
                if (exp == null)
                {
                    return null;
                }
                // A nominated node is evaluated whole and its children are not visited, so only
                // the largest independent subtree is compiled.
                if (candidates.Contains(exp))
                {
                    return Evaluate(exp);
                }
                return base.Visit(exp);
            }

            private Expression Evaluate(Expression e)
            {
                // Constants are already values, and New nodes are kept as they are rather than
                // compiled.
                if (e.NodeType == ExpressionType.Constant || e.NodeType == ExpressionType.New)
                {
                    return e;
                }
                LambdaExpression lambda = Expression.Lambda(e);
                Delegate fn = lambda.Compile();
                // The result is wrapped with the node's static type so the replacement keeps the
                // same type as the expression it replaces.
                return Expression.Constant(fn.DynamicInvoke(null), e.Type);
            }
        }
    }
}
