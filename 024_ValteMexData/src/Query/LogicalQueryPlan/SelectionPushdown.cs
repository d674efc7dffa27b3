using System;
using System.Collections.Generic;
using ValteMex.Data.Query.PhysicalQueryPlan;
using ValteMex.Data.SWQL.AST;
using ValteMex.Logging;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    /// <summary>
    /// Moves a selection below the join beneath it when the condition uses a single entity that one
    /// side scans directly.
    /// </summary>
    class SelectionPushdown : OpVisitorOfT<Node>
    {
        private static Log log = new Log();

        private class EntityFinder : DefaultSwqlExpressionVisitor
        {
            public List<EntityRef> entities = new List<EntityRef>();

        	internal override void Visit(EntityExpression entityExpression)
        	{
        		// The condition's entity references must be resolved, since a null PropertyRef
        		// throws here.
        		EntityRef entity = entityExpression.PropertyRef.Parent;

                if (!entities.Contains(entity))
                {
                    entities.Add(entity);
                }
        		
        		base.Visit(entityExpression);
        	}
        }
        
        private bool modified;
        
        /// <summary>
        /// Pushes down selections in a query plan
        /// </summary>
        /// <param name="queryPlan"></param>
        public void ProcessQueryPlan(QueryPlan queryPlan)
        {
            if (queryPlan == null)
            {
                throw new ArgumentNullException("queryPlan");
            }

            // go over the plan until it stays unmodified
            do
            {
                modified = false;
                VisitNode(queryPlan.Root);
            } while(modified);
            
        }
        
        /// <summary>
        /// Optimization: if the left or right operand of a join op only contains attributes from one
        /// entity and the operand on the other side of the join is a scan op then the selection can
        /// be inverted and joined with the operand containing the referenced entity. This only works
        /// with inner joins (left/right outer joins often need to retain the entities on the referenced
        /// side or they would otherwise return null values).
        /// </summary>
        /// <param name="op"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        internal override Node Visit(SelectionOp op, Node node)
        {
            JoinOp subop = node.Children[0].Op as JoinOp;
            if (subop != null)
            {
                List<EntityRef> entities = FindReferencedEntities(op.Condition);

                // Conditions that use several entities, or none, cannot be placed on one side and
                // stay where they are.
                if (entities.Count == 1)
                {
                    Node child = node.Children[0];
                    Node left = child.Children[0];
                    Node right = child.Children[1];

                    EntityRef leftEntRef = GetEntity(left);
                    EntityRef rightEntRef = GetEntity(right);

                    // Filtering the preserved side of an outer join before the join would drop
                    // rows that must still appear with nulls, so that direction is skipped for the
                    // matching join kind.
                    if (leftEntRef == entities[0] && !(subop is RightOuterJoinOp))
                    {
                        // The node is reused as the join, so the parent keeps its link, and the
                        // selection moves into a new node under the chosen input.
                        node.ClearChildren();
                        node.Op = subop;

                        Node condNode = new Node(op);
                        condNode.AddChild(left);
                        node.AddChild(condNode);
                        node.AddChild(right);

                        modified = true;
                    }
                    else if (rightEntRef == entities[0] && !(subop is LeftOuterJoinOp))
                    {
                        node.ClearChildren();
                        node.Op = subop;

                        node.AddChild(left);

                        Node condNode = new Node(op);
                        condNode.AddChild(right);
                        node.AddChild(condNode);

                        modified = true;
                    }
                }
            }
            
            return base.Visit(op, node);
        }

        private List<EntityRef> FindReferencedEntities(SwqlExpression swqlExpression)
        {
            EntityFinder finder = new EntityFinder();
            swqlExpression.Accept(finder);
            return finder.entities;
        }

        //returns the entityref for the child, which must be a scanop
        private EntityRef GetEntity(Node node)
        {
            // Only a direct scan names a single entity; any other input returns null and never
            // matches.
            if (node.Op is ScanOp)
            {
                return ((ScanOp) node.Op).EntityRef;
            }

            return null;
        }
        
        protected override Node VisitJoinOp(JoinOp joinOp, Node node)
        {
            return base.VisitJoinOp(joinOp, node);
        }
    }
}
