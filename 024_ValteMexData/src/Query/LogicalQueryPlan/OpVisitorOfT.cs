/*
 * Result-returning twin of OpVisitor: the same typed overloads, join grouping and default of
 * visiting children, but each returns a T. The default visit ignores what children return and
 * yields default(T), so a subclass needing a combined value must override the overloads for the
 * ops it meets and build the value from VisitNode calls on the children.
 */
using System;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    internal abstract class OpVisitorOfT<T>
    {        
        /// <summary>
        /// Any op whose Accept ends up here, which happens through Op's base Accept, throws
        /// NotImplementedException naming the op's runtime type.
        /// </summary>
        internal virtual T Visit(Op op, Node node)
        {
            throw new NotImplementedException(
                string.Format("Visit is not implemented for {0}", op.GetType().FullName));
        }

        internal virtual T Visit(SelectionOp op, Node node)
        {
            return this.VisitDefault(node);
        }

        internal virtual T Visit(UnionOp op, Node node)
        {
            return this.VisitDefault(node);
        }

        internal virtual T Visit(ProjectionOp op, Node node)
        {
            return this.VisitDefault(node);
        }

        internal virtual T Visit(ProductOp op, Node node)
        {
            return this.VisitDefault(node);
        }

        internal virtual T Visit(QueryPlan plan, Node node)
        {
            return this.VisitDefault(node);
        }        
        
        internal virtual T Visit(ScanOp rel, Node node)
        {
            return this.VisitDefault(node);
        }

        internal virtual T Visit(PassThroughScanOp rel, Node node)
        {
            return this.VisitDefault(node);
        }

        internal virtual T Visit(InnerJoinOp joinOp, Node node)
        {
            return VisitJoinOp(joinOp, node);
        }

        internal virtual T Visit(LeftOuterJoinOp joinOp, Node node)
        {
            return VisitJoinOp(joinOp, node);
        }

        internal virtual T Visit(RightOuterJoinOp joinOp, Node node)
        {
            return VisitJoinOp(joinOp, node);
        }

        internal virtual T Visit(FullOuterJoinOp joinOp, Node node)
        {
            return VisitJoinOp(joinOp, node);
        }

        internal virtual T Visit(SortOp sortOp, Node node)
        {
            return this.VisitDefault(node);
        }
        
        internal virtual T Visit(RowPercentageOp percentageOp, Node node)
        {
            return this.VisitDefault(node);
        }

        internal virtual T Visit(RowWindowOp rowWindowOp, Node node)
        {
            return this.VisitDefault(node);
        }

        internal virtual T Visit(GroupByOp groupByOp, Node node)
        {
            return this.VisitDefault(node);
        }

        internal virtual T Visit(DistinctOp distinctOp, Node node)
        {
            return this.VisitDefault(node);
        }

        /// <summary>
        /// Example: with T as int and no overrides, any plan returns 0 after every node has been
        /// visited once.
        /// </summary>
        protected virtual T VisitDefault(Node node)
        {
            this.VisitChildren(node);
            return default(T);
        }

        /// <summary>
        /// Unlike in OpVisitor, this is not virtual, and the value each child returns is dropped.
        /// </summary>
        protected void VisitChildren(Node node)
        {
            foreach (var child in node.Children)
            {
                child.Op.Accept(this, child);
            }
        }

        protected T VisitNode(Node node)
        {
            return node.Op.Accept(this, node);
        }

        /// <summary>
        /// All four join overloads route here, so one override covers inner, left, right and full
        /// outer joins.
        /// </summary>
        protected virtual T VisitJoinOp(JoinOp joinOp, Node node)
        {
            return this.VisitDefault(node);
        }    

        internal virtual T Visit(SubqueryOp distinctOp, Node node)
        {
            return this.VisitDefault(node);
        }

        internal virtual T Visit(QuerySchemaEnumerationOp querySchemaEnumerationOp, Node node)
        {
            return this.VisitDefault(node);
        }
    }
}
