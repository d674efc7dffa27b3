using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Query.Processor;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// Inspects SWQL queries between the parser and processor to see the structure of the query.
    /// </summary>
    public class QueryAnalyzer
    {
        /// <summary>
        /// Parses the SWQL query and finds the referenced entities.  This makes it possible to walk
        /// the query at a high noise level to find pertinent aliases.
        /// </summary>
        /// <param name="query">An SWQL query.</param>
        /// <returns>A dictionary of aliases to entity references.</returns>
        public IDictionary<string, IEntityReference> GetAliases(string query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            // Only the first select statement is checked, so aliases from any other top-level
            // select statements are not returned.
            var statement = SWQLParser.Parse(query);

            var state = new PreProcessorState();
            // Depends on QueryExecutionContext.Current being set for the calling context.
            var checker = new SemanticChecker(QueryExecutionContext.Current.Schema);
            checker.Process(statement.SelectStatements.First(), state);

            // ToDictionary throws ArgumentException if two sources share an alias; the keys
            // compare with case sensitivity, unlike the state's own lookup.
            return state.Sources.ToDictionary(ent => ent.Alias, ent => (IEntityReference)ent);
        }
    }
}
