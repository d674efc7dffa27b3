/*
 * Copies parts of an outer filter into a subquery, rewriting each column reference to the
 * subquery's own output or expression. The constructor maps each output name of the outer
 * projection to its position; visits over projections, selections, inner joins and unions pick the
 * filter parts that concern an operator's relations, rewrite them through that mapping and AND
 * them onto the existing condition. Process then asks ExpressionFilter for what remains given the
 * aliases recorded as applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Query.LogicalQueryPlan;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Optimizer
{
    /// <summary>
    /// Pushes down operations above a subquery into the subquery
    /// </summary>
    internal class SelectionSubqueryPushdown : OpVisitorOfT<Node>
    {
        private readonly SwqlExpression _condition;
        private readonly ProjectionOp _rootProjection;
        /// <summary>
        /// Keyed by full output name, ignoring case, to the output's index; the same index is later
        /// used on the outputs of the operator being rewritten, so those outputs must line up by
        /// position.
        /// </summary>
        private readonly Dictionary<string, Int32> _mappings = new Dictionary<string, Int32>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Holds the first branch's operator while later union branches are visited, so they select
        /// filter parts by the first branch's relation names.
        /// </summary>
        private Op _unionProjection;

        // contains the name of the relation(s) that the condition is applied to
        private readonly HashSet<string> appliedExpressions = new HashSet<string>();

        public SelectionSubqueryPushdown(SwqlExpression condition, ProjectionOp rootProjection)
        {
            _condition = condition;
            _rootProjection = rootProjection;
            List<VarRef> outputs = _rootProjection.Outputs;
            // A repeated name overwrites the earlier entry, so the last index wins.
            for (int i = 0; i < outputs.Count; i++)
                _mappings[outputs[i].FullName] = i;
        }

        internal SwqlExpression Process(Node node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            VisitNode(node);

            // return filter that has not been applied
            return ExpressionFilter.Filter<SwqlExpression>(_condition, false, appliedExpressions);
        }

        /// <summary>
        /// Visits each branch itself rather than using the default traversal, and returns the union
        /// node unchanged.
        /// </summary>
        internal override Node Visit(UnionOp op, Node node)
        {
            _unionProjection = null;
            foreach (Node childNode in node.Children)
            {
                childNode.Op.Accept(this, childNode);
                if (_unionProjection == null)
                {
                    _unionProjection = childNode.Op;
                }
            }
            _unionProjection = null;
            return node;
        }
        /// <summary>
        /// Both the relation names and the replacement outputs come from the parent operator; the
        /// selection's children are not visited.
        /// </summary>
        internal override Node Visit(SelectionOp op, Node node)
        {
            SwqlExpression rewrittenFilter = RewriteFilterForOp(node.Parent.Op);
            if (rewrittenFilter != null)
            {
                op.Condition = ApplyFilter(op.Condition, rewrittenFilter);
            }
            return node;
        }

        /// <summary>
        /// The rewritten part is ANDed into the join condition, and the join's inputs are not
        /// visited.
        /// </summary>
        internal override Node Visit(InnerJoinOp joinOp, Node node)
        {
            SwqlExpression rewrittenFilter = RewriteFilterForOp(joinOp);

            if (rewrittenFilter != null)
            {
                joinOp.Condition = ApplyFilter(joinOp.Condition, rewrittenFilter);
            }
            return node;
        }

        internal override Node Visit(ProjectionOp op, Node node)
        {
            Op childOp = node.Children[0].Op;
            Node childNode = node.Children[0];

            SelectionOp selectionOp = null;
            SwqlExpression rewrittenFilter;

            // Example: a projection over a scan with filter x > 1 becomes projection, selection x'
            // > 1, scan, where x' is the projection's output for x.
            if (childOp is ScanOp || childOp is SubqueryOp || childOp is InnerJoinOp)
            {
                rewrittenFilter = RewriteFilterForOp(op);
                if (rewrittenFilter == null)
                    return node;

                Node parentNode = childNode.Parent;
                if (parentNode.Op is SelectionOp)
                {
                    selectionOp = parentNode.Op as SelectionOp;
                }
                else
                {
                    selectionOp = new SelectionOp();
                    Node selectionNode = new Node(selectionOp);
                    parentNode.ReplaceChild(childNode, selectionNode);
                    selectionNode.AddChild(childNode);
                }
            }
            else if (childOp is SelectionOp || childOp is UnionOp)
            {
                // If there are selections already made, the 
                // RewriteFilterForOp() function might not work properly.
                return base.Visit(op, node);
            }
            else
            {
                // Any other child kind stops the descent without filtering.
                return node;
            }


            // Reached only from the first branch; an existing condition is kept and ANDed with the
            // new part.
            selectionOp.Condition = ApplyFilter(selectionOp.Condition, rewrittenFilter);

            return node;
        }

        /// <summary>
        /// Asks ExpressionFilter for the filter restricted to the relation names of the mapping
        /// operator's outputs, then rewrites each entity reference against op; null means no part
        /// applies here.
        /// </summary>
        private SwqlExpression RewriteFilterForOp(Op op)
        {
            Op mappingOp = _unionProjection ?? op;
            SwqlExpression expression = ExpressionFilter.Filter<SwqlExpression>(_condition, true, mappingOp.Outputs.Select(p => p.RelationName));
            if (expression == null)
                return null;

            return EntityExpressionRewriter.RewriteExpression(expression, e => GetReplacementExpression(op, e), false);
        }

        private SwqlExpression ApplyFilter(SwqlExpression currentFilter, SwqlExpression swqlExpression)
        {
            // Example: an existing condition a with new part b gives a AND b; with no existing
            // condition, b is used alone.
            return currentFilter != null ? new BinaryExpression(SWQL.ExpressionKind.And, currentFilter, swqlExpression) : swqlExpression;
        }

        /// <summary>
        /// Finds the output at the mapped index, else the first output with the same property
        /// identity; if none matches, outputReference is null and reading OutputName throws. A
        /// computed output yields its expression, otherwise a new entity expression names the
        /// output under its relation, and the reference's entity alias is recorded as applied.
        /// </summary>
        private SwqlExpression GetReplacementExpression(Op op, EntityExpression inExpression)
        {
            string name = BuildVarRefName(inExpression);
            VarRef outputReference;
            int index;
            if (_mappings.TryGetValue(name, out index))
            {
                outputReference = op.Outputs[index];
            }
            else
            {
                outputReference = op.Outputs.FirstOrDefault(p => p.PropertyRef.Identity.Equals(inExpression.PropertyRef.Identity));
            }
            string outputName = outputReference.OutputName;

            SwqlExpression output;
            ComputedVarRef computedVarRef = outputReference as ComputedVarRef;
            if (computedVarRef != null)
            {
                output = computedVarRef.Expression;
            }
            else
            {
                QualifiedName finalOutputName = new QualifiedName(outputReference.RelationName, outputName);
                output = new EntityExpression(finalOutputName, null, inExpression.ResultType, null, outputReference.PropertyRef as PropertyRef);
            }

            appliedExpressions.Add(inExpression.PropertyRef.Parent.Alias);
            return output;
        }

        /// <summary>
        /// The key is the property identity, looked up in the mapping without regard to letter
        /// case.
        /// </summary>
        private static string BuildVarRefName(EntityExpression inExpression)
        {
            return inExpression.PropertyRef.Identity;
        }
    }
}
