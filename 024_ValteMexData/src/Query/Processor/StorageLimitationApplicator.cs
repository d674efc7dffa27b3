/*
 * Pre-processor step that hands the statement to the execution context's limitation provider and
 * then records storage state for the result. Process wraps the statement in a one-element
 * QueryExpr, lets the provider apply limitations for the schema and identity, takes the first
 * returned select and walks it with SubqueryStateCreator. That walker adds a StorageReference for
 * each new entity source alias to the state. For each nested select or union select it finds or
 * creates a subquery state by Tag and walks that select with a new walker bound to it. If the
 * provider does not support storage limitation, the statement is returned unchanged.
 */
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Principal;

using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// Creates storage references (or name-localized duplicates of storage references the first time each name is
    /// encountered)
    /// </summary>
    internal class StorageLimitationApplicator : IPreProcessorStep
    {
        /// <summary>
        /// Set on each Process call and passed to the walker; holds the storage map and subquery
        /// states the walker fills.
        /// </summary>
        private PreProcessorState _state;

        private readonly ISchema _schema;
        private readonly ILimitationProvider _limitationProvider;
        private readonly IIdentity _identity;

        /// <summary>
        /// The limitation provider is read from the execution context once, here, and reused for
        /// every Process call.
        /// </summary>
        public StorageLimitationApplicator(ISchema schema, IQueryExecutionContext executionContext, IIdentity identity)
        {
            if (schema == null)
            {
                throw new ArgumentNullException("schema");
            }

            if (executionContext == null)
            {
                throw new ArgumentNullException("executionContext");
            }
            if (identity == null)
            {
                throw new ArgumentNullException("identity");
            }

            _schema = schema;
            _limitationProvider = executionContext.LimitationProvider;
            _identity = identity;
        }

        public void CheckPreConditions(SelectStatement processedStatement)
        {
            // No pre-conditions necessary for this processor.
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "These are passed the parser pipeline provided in Query Processor.cs")]
        public SelectStatement Process(SelectStatement statement, PreProcessorState state)
        {
            if (statement == null)
            {
                throw new ArgumentNullException("statement");
            }
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }
            _state = state;
            if (_limitationProvider.SupportStorageLimitation)
            {
                // The provider's result is cast to QueryExpr, and only its first select statement
                // is kept and walked.
                return (SelectStatement)((QueryExpr)_limitationProvider.ApplyLimitations(_schema, new QueryExpr(new[] { statement }), _identity)).SelectStatements[0].Accept<SwqlExpression>(new SubqueryStateCreator(_state));
            }
            return statement;
        }

        public void CheckPostConditions(SelectStatement processedStatement)
        {
            // No added post-conditions necessary for this processor.
        }

        private class SubqueryStateCreator : ParseTreeDuplicator
        {
            private readonly PreProcessorState _state;
            /// <summary>
            /// Marks that the outer select is being walked, so any select met inside it is treated
            /// as a subquery.
            /// </summary>
            private bool _inSelect;
            public SubqueryStateCreator(PreProcessorState state)
            {
                _state = state;
            }

            internal override SwqlExpression Visit(SelectStatement statement)
            {
                if (_inSelect)
                {
                    return HandleSubquery(statement, false);
                }

                _inSelect = true;
                var query = base.Visit(statement);
                _inSelect = false;
                return query;
            }

            internal override SwqlExpression Visit(SourceExpression source)
            {
                // Only entity sources are recorded, keyed by alias; the first source seen for an
                // alias keeps its entry, and the stored name is the table identity.
                if (source.Expression.ExpressionKind == ExpressionKind.Entity && !_state.Storage.ContainsKey(source.Alias))
                {
                    _state.Storage[source.Alias] = new StorageReference(source.EntityRef.Table.Identity, source.Alias, source.EntityRef.Table, source.EntityRef);
                }
                return base.Visit(source);
            }
            internal override SwqlExpression Visit(UnionClause unionClause)
            {
                // Union selects get their own subquery state, but with linkOuterQuery false,
                // unlike nested subqueries.
                return new UnionClause(HandleSubquery(unionClause.Select, true), unionClause.IsDistinct);
            }

            private SelectStatement HandleSubquery(SelectStatement statement, bool isUnion)
            {
                // Subquery states are keyed by Tag, so an untagged select cannot be placed and
                // raises ParserException.
                if (string.IsNullOrEmpty(statement.Tag))
                {
                    throw new ParserException(string.Format("Subquery has no Tag: {0}", statement));
                }

                PreProcessorState subQueryState;
                // A select whose Tag already has state reuses it, so repeated walks of one tag
                // share a single entry.
                if (!_state.SubQueries.TryGetValue(statement.Tag, out subQueryState))
                {
                    subQueryState = _state.MakeSubQueryState(statement.Tag, linkOuterQuery: !isUnion);
                }
                // The new walker starts with _inSelect false, so this select is copied as its own
                // outer query and its nested selects become subqueries of subQueryState.
                return (SelectStatement)statement.Accept<SwqlExpression>(new SubqueryStateCreator(subQueryState));
            }
        }
    }
}
