/*
 * Base for visitors that walk a tree of plan nodes without returning a value. Each typed Visit
 * overload is chosen by the op's own Accept override and by default falls into VisitDefault, which
 * visits the node's children in order by dispatching each child's op, so a subclass overrides only
 * the operators it cares about. The four join kinds share VisitJoinOp, letting a subclass handle
 * all joins in one place.
 */
using System;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    internal abstract class OpVisitor
    {
        /// <summary>
        /// Reached only for an op whose Accept uses the base implementation, so an op without a
        /// typed overload fails loudly instead of being skipped.
        /// </summary>
        internal virtual void Visit(Op op, Node node)
        {
            throw new NotImplementedException(
                string.Format("Visit is not implemented for {0}", op.GetType().FullName));
        }

        internal virtual void Visit(SelectionOp op, Node node)
        {
            this.VisitDefault(node);
        }

        internal virtual void Visit(UnionOp op, Node node)
        {
            this.VisitDefault(node);
        }

        internal virtual void Visit(ProjectionOp op, Node node)
        {
            this.VisitDefault(node);
        }

        internal virtual void Visit(ProductOp op, Node node)
        {
            this.VisitDefault(node);
        }

        internal virtual void Visit(QueryPlan exp, Node node)
        {
            this.VisitDefault(node);
        }

        internal virtual void Visit(ScanOp rel, Node node)
        {
            this.VisitDefault(node);
        }        

        internal virtual void Visit(PassThroughScanOp rel, Node node)
        {
            this.VisitDefault(node);
        }

        internal virtual void Visit(InnerJoinOp joinOp, Node node)
        {
            this.VisitJoinOp(joinOp, node);
        }

        internal virtual void Visit(LeftOuterJoinOp joinOp, Node node)
        {
            this.VisitJoinOp(joinOp, node);
        }

        internal virtual void Visit(RightOuterJoinOp joinOp, Node node)
        {
            this.VisitJoinOp(joinOp, node);
        }

        internal virtual void Visit(FullOuterJoinOp joinOp, Node node)
        {
            this.VisitJoinOp(joinOp, node);
        }

        internal virtual void Visit(SortOp sortOp, Node node)
        {
            this.VisitDefault(node);
        }        

        internal virtual void Visit(RowWindowOp rowWindowOp, Node node)
        {
            this.VisitDefault(node);
        }

        internal virtual void Visit(RowPercentageOp rowPercentageOp, Node node)
        {
            this.VisitDefault(node);
        }

        internal virtual void Visit(GroupByOp groupByOp, Node node)
        {
            this.VisitDefault(node);
        }

        internal virtual void Visit(DistinctOp distinctOp, Node node)
        {
            this.VisitDefault(node);
        }

        protected virtual void VisitDefault(Node node)
        {
            this.VisitChildren(node);
        }

        /// <summary>
        /// Each child is dispatched through its own op, so recursion continues through whichever
        /// overloads the subclass replaced; a node with no children ends the walk there.
        /// </summary>
        protected virtual void VisitChildren(Node node)
        {
            foreach (var child in node.Children)
            {
                child.Op.Accept(this, child);
            }
        }

        /// <summary>
        /// Dispatches the node itself rather than its children, for subclasses that need to restart
        /// dispatch on a given node.
        /// </summary>
        protected void VisitNode(Node node)
        {
            node.Op.Accept(this, node);
        }

        protected virtual void VisitJoinOp(JoinOp joinOp, Node node)
        {
            this.VisitDefault(node);
        }

        internal virtual void Visit(SubqueryOp countOp, Node node)
        {
            this.VisitDefault(node);
        }

        internal virtual void Visit(QuerySchemaEnumerationOp querySchemaEnumerationOp, Node node)
        {
            this.VisitDefault(node);
        }
    }
}
