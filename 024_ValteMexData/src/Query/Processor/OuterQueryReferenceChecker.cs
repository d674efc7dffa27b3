/*
 * Reports whether an expression refers to a table that resolves in an outer query scope, up to a
 * given limit state, other than one allowed entity alias. Each qualified entity is resolved by
 * walking the chain of preprocessor states outward. Select sources are checked recursively with
 * their own subquery state.
 */
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor;

internal class OuterQueryReferenceChecker : DefaultSwqlExpressionVisitor
{
    private readonly PreProcessorState outerState;
    private readonly string entityAlias;
    private readonly PreProcessorState currentState;
    private bool hasOuterReferences;

    private OuterQueryReferenceChecker(PreProcessorState outerState, string entityAlias, PreProcessorState currentState)
    {
        this.outerState = outerState;
        this.entityAlias = entityAlias;
        this.currentState = currentState;
    }

    public static bool Check(PreProcessorState outerLimitState, string entityAlias, PreProcessorState preProcessorState, SwqlExpression swql)
    {
        OuterQueryReferenceChecker checker = new OuterQueryReferenceChecker(outerLimitState, entityAlias, preProcessorState);
        swql.Accept(checker);
        return checker.hasOuterReferences;
    }

    internal override void Visit(EntityExpression entityExpression)
    {
        if (entityExpression.EntityDefined && this.CheckTable(this.currentState, entityExpression.QualifiedEntity.FullName))
        {
            this.hasOuterReferences = true;
        }
        base.Visit(entityExpression);
    }

    /// <summary>
    /// The walk stops at the first state whose Storage holds the name, which makes it local and
    /// returns false. If it reaches the limit state first, it returns true unless the name equals
    /// entityAlias by ordinal comparison. If the chain ends before either happens, it returns
    /// false.
    /// </summary>
    private bool CheckTable(PreProcessorState state, string table)
    {
        bool result = false;
        while (state != null)
        {
            if (ReferenceEquals(state, this.outerState))
            {
                if (!table.Equals(this.entityAlias))
                {
                    result = true;
                }
                break;
            }
            if (state.Storage.ContainsKey(table))
            {
                break;
            }
            state = state.OuterQuery;
        }
        return result;
    }

    internal override void Visit(SourceExpression source)
    {
        if (source.Expression.ExpressionKind == ExpressionKind.Select)
        {
            SelectStatement stmt = (SelectStatement) source.Expression;
            // The subquery's state is looked up by the statement's Tag, and the same limit state
            // and alias are used, so references from inside the subquery that point past the
            // current query are also found.
            if (Check(this.outerState, this.entityAlias, this.currentState.SubQueries[stmt.Tag], stmt))
            {
                this.hasOuterReferences = true;
            }
        }
    }
}
