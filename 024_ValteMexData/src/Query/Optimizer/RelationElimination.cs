/*
 * Removes repeated occurrences of the same relation alias from a logical query plan, editing the
 * tree in place. Each pass walks the plan and records in entities every scan node and every join
 * node that directly scans an alias. PostProcessTree then finds an alias recorded more than once,
 * makes a single edit (merging two left outer joins or removing a stand-alone scan) and reports
 * it. ProcessQueryPlan repeats passes, clearing the records each time, until a pass makes no edit.
 */
using System;
using ValteMex.Data.Query.LogicalQueryPlan;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using log4net;
using log4net.Core;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Logging;

namespace ValteMex.Data.Query.Optimizer
{
    internal class RelationElimination : OpVisitorOfT<Node>
    {
        private static readonly Log log = new Log();

        enum State
        {
            None,
            StandAlone,
            InJoin
        }
        /// <summary>
        /// Per alias, the nodes in traversal order; for a join, the recorded node is the join
        /// itself, not its scan child.
        /// </summary>
        private Dictionary<string, List<Node>> entities = new Dictionary<string, List<Node>>();
        internal void ProcessQueryPlan(QueryPlan queryPlan)
        {
            int i = 1;
            bool cont;
            do
            {
                // Records from the previous pass can point at nodes that have since been removed
                // or rewritten.
                entities.Clear();
                VisitNode(queryPlan.Root);
                cont = PostProcessTree();
                DumpQueryPlan(queryPlan, i++);
            } while (cont);
        }

        private void DumpQueryPlan(QueryPlan queryPlan, int step)
        {
            if (log.IsDebugEnabled)
            {
                StringWriter sw = new StringWriter();
                sw.WriteLine("Optimizer step {0}:", step);
                XmlDumper dumper = new XmlDumper(new XmlTextWriter(sw) { Formatting = Formatting.Indented });
                dumper.Dump(queryPlan.Root);
                log.Debug(sw.ToString());
            }
        }

        private bool PostProcessTree()
        {
            foreach (var kvp in entities)
            {
                // An alias seen once has nothing to eliminate.
                if (kvp.Value.Count == 1) continue;
                State state = State.None;
                Node standAlone = null;
                Node innerJoin = null;
                foreach (var op in kvp.Value)
                {
                    // The first occurrence sets the state and the second decides the edit: join
                    // then join merges the joins, join then scan or scan then scan removes the
                    // later scan, and scan then join removes the earlier stand-alone scan.
                    switch (state)
                    {
                        case State.None:
                            if (op.Op is JoinOp)
                            {
                                innerJoin = op;
                                state = State.InJoin;
                            }
                            else if (op.Op is ScanOp)
                            {
                                standAlone = op;
                                state = State.StandAlone;
                            }
                            break;
                        case State.InJoin:
                            if (op.Op is JoinOp)
                            {
                                MergeJoins(innerJoin, op);
                                // Returns right after one edit because the recorded nodes are now
                                // stale and the outer loop collects them again.
                                return true;
                            }
                            else if (op.Op is ScanOp)
                            {
                                RemoveStandAloneRelation(op);
                                return true;
                            }
                            break;
                        case State.StandAlone:
                            if (op.Op is JoinOp)
                            {
                                RemoveStandAloneRelation(standAlone);
                                return true;
                            }
                            else if (op.Op is ScanOp)
                            {
                                RemoveStandAloneRelation(op);
                                return true;
                            }
                            break;
                    }
                }
            }
            return false;
        }

        private void MergeJoins(Node lastJoin, Node node)
        {
            // Only two left outer joins are merged; every other pair throws
            // NotImplementedException.
            if (lastJoin.Op is LeftOuterJoinOp && node.Op is LeftOuterJoinOp)
            {
                int idx = 0;
                // idx is the side whose scanned entity full name matches in both joins; node then
                // replaces that side of lastJoin.
                if (((ScanOp)node.Children[0].Op).EntityRef.Entity.FullName.Equals(((ScanOp)lastJoin.Children[0].Op).EntityRef.Entity.FullName, StringComparison.Ordinal))
                {
                    idx = 0;
                }
                else if (((ScanOp)node.Children[1].Op).EntityRef.Entity.FullName.Equals(((ScanOp)lastJoin.Children[1].Op).EntityRef.Entity.FullName, StringComparison.Ordinal))
                {
                    idx = 1;
                }
                else
                {
                    throw new NotImplementedException();
                }

                Node n = node.Parent;
                node.Parent.RemoveChild(node);

                lastJoin.ReplaceChild(idx, node);

                // If removing node leaves its old parent with one child, the parent takes over
                // that child's op and children, collapsing a level. When the parent was a join,
                // its condition is OR-ed into the child join's condition so it is kept.
                if (n.Children.Count == 1)
                {
                    Node c = n.Children[0];
                    if (n.Op is JoinOp)
                    {
                        JoinOp j = n.Op as JoinOp;
                        JoinOp jj = c.Op as JoinOp;
                        jj.Condition = new BinaryExpression(ExpressionKind.Or, jj.Condition, j.Condition);
                    }
                    n.Op = c.Op;
                    n.ClearChildren();
                    n.AddChildren(c.Children);
                }
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        private void RemoveStandAloneRelation(Node node)
        {
            Node n = node.Parent;
            node.Parent.RemoveChild(node);
            // Only a product left with a single input is collapsed into that input; other parents
            // keep their remaining children as they are.
            if (n.Op is ProductOp && n.Children.Count == 1)
            {
                Node c = n.Children[0];
                n.Op = c.Op;
                n.ClearChildren();
                n.AddChildren(c.Children);
            }
        }

        internal override Node Visit(ProductOp op, Node node)
        {
            return base.Visit(op, node);
        }

        protected override Node VisitJoinOp(JoinOp joinOp, Node node)
        {
            // Each side that is a scan is recorded under its alias together with this join node,
            // and any other side is walked recursively. Returns null because the pass only
            // collects.
            if (node.Children[0].Op is ScanOp)
            {
                ScanOp s = (ScanOp)node.Children[0].Op;
                if (!entities.ContainsKey(s.EntityRef.Alias))
                {
                    entities.Add(s.EntityRef.Alias, new List<Node>());
                }
                entities[s.EntityRef.Alias].Add(node);
            }
            else
            {
                VisitNode(node.Children[0]);
            }

            if (node.Children[1].Op is ScanOp)
            {
                ScanOp s = (ScanOp)node.Children[1].Op;
                if (!entities.ContainsKey(s.EntityRef.Alias))
                {
                    entities.Add(s.EntityRef.Alias, new List<Node>());
                }
                entities[s.EntityRef.Alias].Add(node);
            }
            else
            {
                VisitNode(node.Children[1]);
            }

            return null;
        }

        internal override Node Visit(ScanOp rel, Node node)
        {
            // A scan reached directly, not as a join operand, is recorded as itself, which
            // PostProcessTree treats as stand-alone.
            if (!entities.ContainsKey(rel.EntityRef.Alias))
            {
                entities.Add(rel.EntityRef.Alias, new List<Node>());
            }
            entities[rel.EntityRef.Alias].Add(node);
            return null;
        }
    }
}
