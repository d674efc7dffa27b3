/*
 * Walks and builds expression trees: GetAllExprInTree lists every node depth-first,
 * GetAllFieldsInTree keeps the Field nodes as FieldRef values, and the AND and OR helpers combine
 * expressions under one operator node.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Reporting.Extensions
{
    using ValteMex.Reporting.Models.Selection;
    public static class ExprExtensions
    {
        public static IEnumerable<FieldRef> GetAllFieldsInTree(this Expr expr)
        {
            return expr.GetAllExprInTree().Where(e => e.NodeType == ExprType.Field).Select(e => new FieldRef(e.Value));
        }
        public static IEnumerable<Expr> GetAllExprInTree(this Expr expr)
        {
            // Pre-order: a node is yielded before its children, recursively, so a node whose Child
            // is null yields only itself.
            yield return expr;
            if (expr.Child == null) yield break;
            foreach (var c in expr.Child.SelectMany(ce => GetAllExprInTree(ce)))
            {
                yield return c;
            }
            yield break;
        }
        public static Expr JoinAllWithAnd(this Expr expr, params Expr[] exprs)
        {
            return JoinAllWithOperator(expr, "AND", exprs);
        }
        public static Expr JoinAllWithOr(this Expr expr, params Expr[] exprs)
        {
            return JoinAllWithOperator(expr, "OR", exprs);
        }
        private static Expr JoinAllWithOperator(this Expr expr, string oper, params Expr[] exprs)
        {
            // The extra expressions come first and the receiver last, with nulls dropped: all null
            // gives null, and a single survivor is returned as is rather than wrapped in an
            // operator node.
            var children = exprs.Concat(new[] { expr }).Where(e => e != null).ToArray();
            switch(children.Length)
            {
                case 0: return null;
                case 1: return children.First();
                default: return new Expr(ExprType.Operator, oper, children);
            }
        }
    }
}
