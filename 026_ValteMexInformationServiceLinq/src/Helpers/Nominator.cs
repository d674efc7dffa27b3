/*
 * Walks an expression tree bottom-up and collects every node whose whole subtree passes the
 * supplied predicate; Evaluator.PartialEval hands this set to SubtreeEvaluator, which compiles and
 * runs the outermost such nodes. The cannotBeEvaluated flag is shared across the recursion:
 * children report through it, so one failing descendant blocks all of its ancestors. Nominate
 * resets the candidate set on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.ExpressionDefinition;
using ValteMex.InformationService.Linq.Helpers;
using ValteMex.InformationService.Linq.SWQL;

namespace ValteMex.InformationService.Linq.Helpers
{
    /// <summary>
    /// Performs bottom-up analysis to determine which nodes can possibly
    /// be part of an evaluated sub-tree.
    /// </summary>
    internal class Nominator : SwqlTreeVisitor
    {
        Func<Expression, bool> fnCanBeEvaluated;
        HashSet<Expression> candidates;
        bool cannotBeEvaluated;

        internal Nominator(Func<Expression, bool> fnCanBeEvaluated)
        {
            this.fnCanBeEvaluated = fnCanBeEvaluated;
        }

        internal HashSet<Expression> Nominate(Expression expression)
        {
            candidates = new HashSet<Expression>();
            this.Visit(expression);
            return candidates;
        }

        public override Expression Visit(Expression expression)
        {
            if (expression != null)
            {
                // The parent's flag is saved and cleared so this node's verdict depends only on
                // its own subtree, not on siblings visited earlier.
                bool saveCannotBeEvaluated = this.cannotBeEvaluated;
                this.cannotBeEvaluated = false;

                base.Visit(expression);

                if (!this.cannotBeEvaluated)
                {
                    if (this.fnCanBeEvaluated(expression))
                    {
                        this.candidates.Add(expression);
                    }
                    else
                    {
                        this.cannotBeEvaluated = true;
                    }
                }

                // Merging back passes a failure up to the parent; e.g. for x + 1 with x a
                // parameter, x sets the flag, 1 is nominated and then restores the flag to true,
                // so the + node is not nominated.
                this.cannotBeEvaluated |= saveCannotBeEvaluated;
            }
            // The node is returned unchanged because this visitor only gathers candidates and
            // never rewrites the tree.
            return expression;
        }
    }
}
