/*
 * Walks a query plan again and again, moving a filter above a join down onto the single scanned
 * join input it refers to, and copying a filter above a subquery into that subquery. Passes repeat
 * until one moves no selection. After the children of projections, groupings and sorts are
 * visited, child selections without a condition are spliced out. A flag records whether the walk
 * is below a union, which changes how the projection governing a subquery is found.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.Query.LogicalQueryPlan;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Optimizer
{
    /// <summary>
    /// Pushes down a selection (filter) on a join below the join
    /// </summary>
    internal class SelectionPushdown : OpVisitorOfT<Node>
    {
        /// <summary>
        /// Set when a selection is moved below a join during a pass; subquery pushdown does not set
        /// it.
        /// </summary>
        private bool modified;
        /// <summary>
        /// True while visiting below a union and not yet inside a subquery; saved and restored
        /// around each union and subquery visit.
        /// </summary>
        private bool insideUnion;

        internal void ProcessQueryPlan(QueryPlan queryPlan)
        {
            if (queryPlan == null)
                throw new ArgumentNullException("queryPlan");

            // Passes repeat because each move reshapes the tree that the next pass walks; the loop
            // ends on a pass with no move.
            do
            {
                modified = false;
                VisitNode(queryPlan.Root);
            } while (modified);
        }

        internal override Node Visit(ProjectionOp op, Node node)
        {
            // The subtree is processed before the direct child selections without a condition are
            // removed.
            Node result = base.Visit(op, node);

            RemoveInvalidSelectionOps(node);
            return result;
        }

        /// <summary>
        /// Replaces each direct child that is a selection without a condition by that selection's
        /// first child, in the same slot, so the index stays valid as the loop goes on.
        /// </summary>
        private static void RemoveInvalidSelectionOps(Node node)
        {
            for (int i = 0; i < node.Children.Count; i++)
            {
                Node child = node.Children[i];
                SelectionOp selection;
                if ((selection = child.Op as SelectionOp) != null && selection.Condition == null)
                {
                    node.ReplaceChild(i, child.Children[0]);
                    child.ClearChildren();
                }
            }
        }

        internal override Node Visit(SelectionOp op, Node node)
        {
            // Only a selection whose first child is a join is considered; the filter moves only
            // when it names exactly one entity and that entity belongs to the scan directly under
            // the join on an allowed side.
            JoinOp join = node.Children[0].Op as JoinOp;
            if (join != null)
            {
                List<EntityRef> entityRefs = FindReferencedEntities(op.Condition);
                if (entityRefs.Count == 1)
                {
                    Node joinNode = node.Children[0];
                    Node leftChild = joinNode.Children[0];
                    Node rightChild = joinNode.Children[1];

                    EntityRef leftEntityRef = GetEntity(leftChild);
                    EntityRef rightEntityRef = GetEntity(rightChild);

                    // The left input may take the filter unless the join is a right outer join.
                    // Example: WHERE a.X = 1 over a LEFT JOIN b, with a scanned on the left, ends
                    // as the join with a selection directly over the scan of a.
                    if (leftEntityRef == entityRefs[0] && !(join is RightOuterJoinOp))
                    {
                        // The node keeps its place under its parent but now carries the join, so
                        // the parent's link is unchanged; the selection gets a new node over the
                        // input.
                        node.ClearChildren();
                        node.Op = join;
                        Node selectionNode = new Node(op);
                        selectionNode.AddChild(leftChild);
                        // The selection's outputs are reset to those of the input it now filters,
                        // since it no longer sees the joined columns.
                        op.Outputs.Clear();
                        op.Outputs.AddRange(leftChild.Op.Outputs);

                        node.AddChild(selectionNode);
                        node.AddChild(rightChild);
                        modified = true;
                    }
                    else if (rightEntityRef == entityRefs[0] && !(join is LeftOuterJoinOp))
                    {
                        node.ClearChildren();
                        node.Op = join;
                        node.AddChild(leftChild);
                        Node selectionNode = new Node(op);
                        selectionNode.AddChild(rightChild);
                        op.Outputs.Clear();
                        op.Outputs.AddRange(rightChild.Op.Outputs);

                        node.AddChild(selectionNode);
                        modified = true;
                    }
                }
            }
            // The base visit then continues on the node, which may now hold the join rather than
            // the selection.
            return base.Visit(op, node);
        }

        internal override Node Visit(UnionOp op, Node node)
        {
            // Saved and restored rather than reset to false, so a nested union leaves the outer
            // state intact.
            bool wasInsideUnion = insideUnion;
            insideUnion = true;
            Node result = base.Visit(op, node);
            insideUnion = wasInsideUnion;
            return result;
        }

        /// <summary>
        /// A filter governs this subquery when the subquery's parent is a selection, or when the
        /// parent is a join under a selection and the subquery sits on a side that join allows
        /// filtering. Its pushed copy only adds filtering inside the subquery; the outer selection
        /// is left as it is.
        /// </summary>
        internal override Node Visit(SubqueryOp distinctOp, Node node)
        {
            SelectionOp selectionOp = null;
            ProjectionOp projection = null;

            // The grandparent is read at once, so a subquery reaching this visit needs at least
            // two ancestors.
            Node projectOrUnion = node.Parent.Parent;

            if (node.Parent.Op is SelectionOp)
            {
                selectionOp = node.Parent.Op as SelectionOp;
            }
            else if (node.Parent.Op is JoinOp && projectOrUnion.Op is SelectionOp)
            {
                Node joinParent = node.Parent;
                if (joinParent.Children[0] == node ? !(joinParent.Op is RightOuterJoinOp) : !(joinParent.Op is LeftOuterJoinOp))
                {
                    selectionOp = projectOrUnion.Op as SelectionOp;
                }
            }
            // Outside a union this searches downward from the subquery node; inside one, it climbs
            // to the nearest projection above.
            projection = GetProject(node);
            if (selectionOp != null && projection != null && selectionOp.Condition != null)
            {
                SelectionSubqueryPushdown pushdown = new SelectionSubqueryPushdown(selectionOp.Condition, projection);
                pushdown.Process(node.Children[0]);
            }
            // Cleared while descending into the subquery, so nested subqueries search downward
            // unless a union inside sets the flag again.
            bool allowUnionInSubquery = insideUnion;
            insideUnion = false;
            Node newNode = base.Visit(distinctOp, node);
            insideUnion = allowUnionInSubquery;
            return newNode;
        }

        internal override Node Visit(GroupByOp groupByOp, Node node)
        {
            Node result = base.Visit(groupByOp, node);
            RemoveInvalidSelectionOps(node);
            return result;
        }

        internal override Node Visit(SortOp sortOp, Node node)
        {
            Node result = base.Visit(sortOp, node);
            RemoveInvalidSelectionOps(node);
            return result;
        }

        /// <summary>
        /// Inside a union, climbs parents to the first projection and throws NullReferenceException
        /// if the root is passed without one; otherwise returns this node's projection, else the
        /// first one found depth-first, left to right, else null.
        /// </summary>
        private ProjectionOp GetProject(Node node)
        {
            if (insideUnion)
            {
                while (!(node.Op is ProjectionOp))
                {
                    node = node.Parent;
                }
                return node.Op as ProjectionOp;
            }

            if (node.Op is ProjectionOp)
            {
                return node.Op as ProjectionOp;
            }

            foreach (var childNode in node.Children)
            {
                ProjectionOp projection;
                if ((projection = childNode.Op as ProjectionOp) != null)
                {
                    return projection;
                }
                projection = GetProject(childNode);
                if (projection != null)
                {
                    return projection;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns each distinct entity owning the expression's entity references, in first-seen
        /// order.
        /// </summary>
        private static List<EntityRef> FindReferencedEntities(SwqlExpression swqlExpression)
        {
            EntityFinder finder = new EntityFinder();
            swqlExpression.Accept(finder);
            return finder.entities;
        }

        /// <summary>
        /// Only a scan yields an entity, so a join input of any other kind never matches and the
        /// filter stays where it is.
        /// </summary>
        private static EntityRef GetEntity(Node node)
        {
            if (node.Op is ScanOp)
                return ((ScanOp)node.Op).EntityRef;
            return null;
        }

        private class EntityFinder : DefaultSwqlExpressionVisitor
        {
            public List<EntityRef> entities = new List<EntityRef>();

            internal override void Visit(EntityExpression entityExpression)
            {
                // Distinctness relies on the EntityRef equality used by Contains.
                EntityRef entityRef = entityExpression.PropertyRef.Parent;
                if (!entities.Contains(entityRef))
                    entities.Add(entityRef);

                base.Visit(entityExpression);
            }
        }
    }
}
