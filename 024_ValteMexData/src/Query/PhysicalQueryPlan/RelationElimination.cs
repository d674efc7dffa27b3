/*
 * Removes redundant references to the same entity alias from a logical query plan. Each pass walks
 * the tree and records, under each alias, the nodes that reference it: a join whose direct child
 * is a scan of that alias, or a scan reached on its own. PostProcessTree then rewrites the tree
 * once, for the first alias with more than one entry, by merging two left outer joins or dropping
 * a surplus scan. ProcessQueryPlan repeats passes until one makes no change. The alias map is the
 * only shared state and is rebuilt from scratch on every pass.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.Query.LogicalQueryPlan;
using ValteMex.Data.SWQL.AST;
using ValteMex.Logging;
using System.Xml;
using System.IO;
using ExpressionKind = ValteMex.Data.SWQL.ExpressionKind;


namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    /// <summary>
    /// Further optimize the logical query plan.
    /// </summary>
    internal class RelationElimination : OpVisitorOfT<Node>
    {
        /// <summary>
        /// Tracks what kind of node the first entry for an alias was while PostProcessTree scans
        /// that alias's list.
        /// </summary>
        enum State
        {
            None,
            StandAlone,
            InJoin
        };
        private static Log log = new Log();
        /// <summary>
        /// Maps each alias to the nodes that reference it, in visit order.
        /// </summary>
        private Dictionary<string, List<Node>> entities = new Dictionary<string, List<Node>>();


        /// <summary>
        /// Process a logical query plan and further optimize it and eliminate unnecessary entities in the query.
        /// </summary>
        /// <param name="queryPlan"></param>
        public void ProcessQueryPlan(QueryPlan queryPlan)
        {
            int step = 1;
            bool changed = false;
            do
            {
                // The map is cleared because the previous pass rewrote the tree, which leaves the
                // recorded nodes stale.
                entities.Clear();

                VisitNode(queryPlan.Root);
                changed = PostProcessTree();

                // The step counter also advances for the final pass that finds nothing to change,
                // so a single rewrite logs steps 1 and 2.
                DumpQueryPlan(queryPlan, step++);
            } while (changed);
        }


        private void DumpQueryPlan(QueryPlan queryPlan, int step)
        {
            if (log.IsDebugEnabled)
            {
                StringWriter sw = new StringWriter();

                sw.WriteLine("Optimizer step {0}:", step);
                XmlTextWriter tw = new XmlTextWriter(sw);
                tw.Formatting = Formatting.Indented;
                XmlDumper dumper = new XmlDumper(tw);
                dumper.Dump(queryPlan.Root);
                log.Debug(sw.ToString());
            }
        }


        private bool PostProcessTree()
        {
            foreach (KeyValuePair<string, List<Node>> pair in entities)
            {
                // An alias seen once needs no rewrite. Lists are never empty, because a list is
                // created only together with its first entry.
                if (pair.Value.Count != 1)
                {
                    State state = State.None;
                    Node standAloneRelation = null;
                    Node lastJoin = null;

                    // Only the first two entries matter: the first sets the state and the second
                    // triggers a rewrite and an immediate return. Scan then join drops the scan;
                    // join then scan, or scan then scan, drops the later scan; join then join
                    // merges the two joins.
                    foreach (Node node in pair.Value)
                    {
                        switch (state)
                        {
                            case State.None:
                                if (node.Op is JoinOp)
                                {
                                    lastJoin = node;
                                    state = State.InJoin;
                                }
                                else if (node.Op is LogicalQueryPlan.ScanOp)
                                {
                                    standAloneRelation = node;
                                    state = State.StandAlone;
                                }
                                break;

                            case State.InJoin:
                                if (node.Op is JoinOp)
                                {
                                    MergeJoins(lastJoin, node);
                                    // Returning at once stops the loop from acting on nodes the
                                    // rewrite may have moved. The caller rebuilds the map and runs
                                    // another pass.
                                    return true;
                                }
                                else if (node.Op is LogicalQueryPlan.ScanOp)
                                {
                                    RemoveStandAloneRelation(node);
                                    return true;
                                }
                                break;

                            case State.StandAlone:
                                if (node.Op is JoinOp)
                                {
                                    RemoveStandAloneRelation(standAloneRelation);
                                    return true;
                                }
                                else if (node.Op is LogicalQueryPlan.ScanOp)
                                {
                                    RemoveStandAloneRelation(node);
                                    return true;
                                }
                                break;
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Merge the joins into 1.
        /// </summary>
        /// <param name="lastJoin"></param>
        /// <param name="node"></param>
        private void MergeJoins(Node lastJoin, Node node)
        {
            // Only a pair of left outer joins is merged; any other combination of join kinds
            // throws NotImplementedException.
            if (lastJoin.Op is LeftOuterJoinOp && node.Op is LeftOuterJoinOp)
            {
                // for two left outer join, 'new.entity' + 'leftouterjoin(last.left, last.right)'.
                // new.entity = products generated by node
                // last.left and last.right are entity refs

                int index = 0;
                // case 1:
                //   leftouterjoin(A,B) join leftouterjoin(B,C)
                if (((LogicalQueryPlan.ScanOp)node.Children[0].Op).EntityRef.Entity.FullName.Equals(((LogicalQueryPlan.ScanOp)lastJoin.Children[0].Op).EntityRef.Entity.FullName, StringComparison.Ordinal))
                {
                    index = 0;
                }
                // case 2:
                //   leftouterjoin(A,B) join leftouterjoin(C,B)
                else if (((LogicalQueryPlan.ScanOp)node.Children[1].Op).EntityRef.Entity.FullName.Equals(((LogicalQueryPlan.ScanOp)lastJoin.Children[1].Op).EntityRef.Entity.FullName, StringComparison.Ordinal))
                {
                    // The scans are compared by entity full name, not alias, so two aliases of one
                    // entity still match. The right-hand scans are compared only when the
                    // left-hand ones differ, so index 0 wins when both sides match.
                    index = 1;
                }
                else
                {
                    // Neither the left nor the right entities match, so there is no position at
                    // which to merge.
                    throw new NotImplementedException();
                }

                // The parent is captured before node is detached so it can be inspected
                // afterwards. With index 0, lastJoin = LOJ(A,B) and node = LOJ(A,C) give
                // LOJ(LOJ(A,C),B): node leaves its old parent and takes the place of lastJoin's
                // matching child.
                Node parent = node.Parent;
                node.Parent.RemoveChild(node);
                lastJoin.ReplaceChild(index, node);

                // Node nodeh could be same as lastJoin.
                if (parent.Children.Count == 1)
                {
                    // When detaching node leaves the parent with one child, the parent is
                    // collapsed into that child by taking over its op and its children.
                    Node nodeh = parent.Children[0];
                    if (parent.Op is JoinOp)
                    {
                        JoinOp h = parent.Op as JoinOp;
                        JoinOp l = nodeh.Op as JoinOp;
                        // The two conditions are ANDed so that the collapsed join keeps only rows
                        // matched by both the parent's condition and the surviving join's
                        // condition.
                        l.Condition = new BinaryExpression(ExpressionKind.And, l.Condition, h.Condition);
                    }
                    parent.Op = nodeh.Op;      // assume it's join
                    parent.ClearChildren();    // clear the 'leftouterjoin(A,B)'
                    parent.AddChildren(nodeh.Children);
                }
            }
            else
            {
                // don't know how to merge other join types yet. 
                throw new NotImplementedException();
            }
        }


        /// <summary>
        /// Remove a scanop and reduce a product op left with a single child to that child.
        /// </summary>
        /// <param name="node"></param>
        private void RemoveStandAloneRelation(Node node)
        {
            // As in MergeJoins, the parent is captured before the node is detached.
            Node parent = node.Parent;
            node.Parent.RemoveChild(node);

            // Only a product is collapsed. A product of scans A and B that loses B becomes the
            // scan A itself. Other parent kinds keep their remaining children unchanged.
            if (parent.Op is ProductOp)
            {
                if (parent.Children.Count == 1)
                {
                    Node nodeh = parent.Children[0];
                    parent.Op = nodeh.Op;      // replace productOp with scanOp
                    parent.ClearChildren();    // clear the 'scanOp'
                    parent.AddChildren(nodeh.Children);
                }
            }
        }


        internal override Node Visit(ProductOp op, Node node)
        {
            return base.Visit(op, node);
        }

        
        protected override Node VisitJoinOp(JoinOp joinOp, Node node)
        {
            // A scan directly under a join is recorded as the join node and is not visited, so
            // PostProcessTree sees the join and can merge it. A child that is not a scan is
            // visited recursively.
            if (node.Children[0].Op is LogicalQueryPlan.ScanOp)
            {
                LogicalQueryPlan.ScanOp scanop = (LogicalQueryPlan.ScanOp)node.Children[0].Op;
                if (!entities.ContainsKey(scanop.EntityRef.Alias))
                {
                    entities.Add(scanop.EntityRef.Alias, new List<Node>());
                }
                entities[scanop.EntityRef.Alias].Add(node);
            }
            else
            {
                VisitNode(node.Children[0]);
            }

            if (node.Children[1].Op is LogicalQueryPlan.ScanOp)
            {
                LogicalQueryPlan.ScanOp scanop = (LogicalQueryPlan.ScanOp)node.Children[1].Op;
                if (!entities.ContainsKey(scanop.EntityRef.Alias))
                {
                    entities.Add(scanop.EntityRef.Alias, new List<Node>());
                }
                entities[scanop.EntityRef.Alias].Add(node);
            }
            else
            {
                VisitNode(node.Children[1]);
            }

            // Null is returned; the result of the pass is the alias map.
            return null;
        }


        internal override Node Visit(LogicalQueryPlan.ScanOp rel, Node node)
        {
            // Scans that are not direct children of a join, for example scans under a product, are
            // recorded as the scan node itself so RemoveStandAloneRelation can detach them.
            if (!entities.ContainsKey(rel.EntityRef.Alias))
            {
                entities.Add(rel.EntityRef.Alias, new List<Node>());
            }
            entities[rel.EntityRef.Alias].Add(node);

            return null;
        }
    }
}
