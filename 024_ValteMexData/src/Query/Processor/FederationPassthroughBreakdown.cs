/*
 * Groups a query's sources for pass-through by federation class: federated, to be federated, or
 * non-federated. GetDataSourceId classifies each entity source from its entity's flags. For a
 * subquery, it passes the classes of all the subquery's join and from sources to GetSingleOrNull.
 * Only the to-be-federated class may form a subquery from a single source. After processing, the
 * shared state is told to restart and a copy of the statement is returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
    [DebuggerDisplay("{Name}")]
    internal class FederationDataSource
    {
        public string Name { get; }

        public FederationDataSource(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }
    }

    internal class FederationPassthroughBreakdown : BasePassthroughBreakdown<FederationDataSource>
    {
        /// <summary>
        /// These are shared markers. FederationDataSource does not override Equals, so
        /// AllowSubQueryFromSingleSource compares by reference and classification must return these
        /// exact instances.
        /// </summary>
        private static readonly FederationDataSource _federate = new FederationDataSource("Federate");
        private static readonly FederationDataSource _federated = new FederationDataSource("Federated");
        private static readonly FederationDataSource _nonFederated = new FederationDataSource("Non-federated");

        private readonly FederationExpressionEvaluator _expressionEvaluator;

        public FederationPassthroughBreakdown(FederationExpressionEvaluator expressionEvaluator)
        {
            this._expressionEvaluator = expressionEvaluator;
        }

        protected override BasePassthroughBreakdown<FederationDataSource> CreateNewInstance()
        {
            return new FederationPassthroughBreakdown(this._expressionEvaluator);
        }


        protected override bool IsDisabled => false;

        protected override SelectStatement PostProcess(SelectStatement processedStatement)
        {
            // Sets the restart flag on the shared state, then returns a copy made by the
            // duplicator visitor rather than the processed tree itself.
            State.Restart = true;
            return
                (SelectStatement)processedStatement.Accept(new ParseTreeDuplicatorNoState());
        }


        protected override FederationDataSource GetDataSourceId(SourceExpression sourceExpression)
        {
            if (sourceExpression.Expression is SelectStatement subQuery)
            {
                return FindDataSourceId(subQuery);
            }
            EntityType entity = sourceExpression.EntityRef.Entity;
            if (entity == null)
            {
                // A source that is not a subquery must carry an entity.
                throw new InvalidOperationException("Unexpected source expression type.");
            }
            FederationDataSource result;
            // A federated entity, or one whose base type is marked to federate, counts as
            // federated. This check comes before the entity's own Federate flag, so an entity that
            // is both federated and marked to federate is classed as federated.
            if (entity.IsFederated || (entity.BaseType?.Federate ?? false))
            {
                result = _federated;
            }
            else if (entity.Federate)
            {
                result = _federate;
            }
            else
            {
                result = _nonFederated;
            }

            return result;
        }

        private FederationDataSource FindDataSourceId(SelectStatement statement)
        {
            return GetSingleOrNull(statement.FromClause.Joins.Select(j => j.Source).Concat(statement.FromClause.Sources)
                .Select(GetDataSourceId));
        }

        protected override IEnumerable<PropertyRef> GetColumnRefs(EntityRef entityRef)
        {
            return entityRef.PropertyRefs.Values;
        }

        protected override bool SourceSupportsPassthrough(SourceExpression sourceExpression,
            FederationDataSource dataSourceId, PreProcessorState state)
        {
            // Every source is accepted for pass-through, whatever its class.
            return true;
        }

        protected override bool AllowSubQueryFromSingleSource(FederationDataSource dataSourceId)
        {
            return _federate.Equals(dataSourceId);
        }

        protected override string MakeNewSubQueryAlias()
        {
            string newSubQueryAlias;
            do
            {
                // Keeps asking the base for aliases until one is not already a source in the
                // state, so the returned alias never collides with an existing source.
                newSubQueryAlias = base.MakeNewSubQueryAlias();
            } while (State.ContainsSource(newSubQueryAlias));

            return newSubQueryAlias;
        }
    }
}
