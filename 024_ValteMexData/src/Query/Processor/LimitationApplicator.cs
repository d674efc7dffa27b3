/*
 * Asks the limitation provider to rewrite the statement with entity limitations for the given
 * identity, at most once per preprocessor state. When the rewrite differs from the input, it marks
 * the state as limited, passes the result through a ParseTreeDuplicatorNoState visitor and sets
 * Restart on the state.
 */
using System;
using System.Security.Principal;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
	internal class LimitationApplicator : ParseTreeDuplicator, IPreProcessorStep
	{
		private PreProcessorState state;
		private readonly ISchema schema;
		private readonly ILimitationProvider limitationProvider;
		private readonly IIdentity identity;

		public LimitationApplicator(ISchema schema, ILimitationProvider limitationProvider, IIdentity identity)
		{
			if (schema == null) throw new ArgumentNullException(nameof(schema));
			if (limitationProvider == null) throw new ArgumentNullException(nameof(limitationProvider));
			if (identity == null) throw new ArgumentNullException(nameof(identity));

			this.schema = schema;
			this.limitationProvider = limitationProvider;
			this.identity = identity;
		}

		public void CheckPreConditions(SelectStatement processedStatement)
		{
		}

		public SelectStatement Process(SelectStatement statement, PreProcessorState state)
		{
			if (statement == null) throw new ArgumentNullException(nameof(statement));
			if (state == null) throw new ArgumentNullException(nameof(state));

			this.state = state;
			// LimitationApplied keeps a restarted pass from applying limitations again; providers
			// without entity limitation support leave the statement untouched.
			if (!state.LimitationApplied && limitationProvider.SupportEntityLimitation)
			{
				var operation = (SelectStatement)limitationProvider.ApplyLimitationsToEntities(schema, statement, identity);
				// Equals decides whether anything changed; an equal result is returned as is and
				// neither flag is set.
				if (!statement.Equals(operation))
				{
					state.LimitationApplied = true;
					operation = (SelectStatement) operation.Accept(new ParseTreeDuplicatorNoState());
					state.Restart = true;
				}
				return operation;
			}

			return statement;
		}

		public void CheckPostConditions(SelectStatement processedStatement)
		{
		}
	}
}
