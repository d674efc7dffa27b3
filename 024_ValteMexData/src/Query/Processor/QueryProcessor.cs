/*
 * Turns a SWQL query string into a result whose reader is built on demand. The text is parsed, and
 * the first select statement is preprocessed against the schema, provider catalog, identity and
 * access control resolver. Storage limitations are applied when the limitation provider supports
 * them, and the limitation IDs used are recorded on the ambient execution context. Execute then
 * builds either a pass-through plan for the first provider or a logical plan optimised by relation
 * elimination and selection pushdown. It compiles the plan and returns a factory for the tuple
 * reader.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Xml;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.LogicalQueryPlan;
using ValteMex.Data.Query.PhysicalQueryPlan;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Logging;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// Helper class that offers encapsulated functionality for a query processor.
    /// </summary>
    public sealed class QueryProcessor
    {
        private static Log log = new Log();

        /// <summary>
        /// Instances are created only by ProcessQueryWithDeferredReaderCreation; callers use the
        /// static entry points.
        /// </summary>
        private QueryProcessor()
        {
        }

        public static IQueryResultReader ProcessQuery(string query, IQueryExecutionContext context)
        {
            // The reader is created at once, so this behaves like the deferred path followed by a
            // single GetReader call.
            return QueryProcessor.ProcessQueryWithDeferredReaderCreation(query, context).GetReader();
        }

        public static IQueryResult ProcessQueryWithDeferredReaderCreation(string query,
                                                                          IQueryExecutionContext context)
        {
            // Both checks run before any parsing, so null input fails with ArgumentNullException
            // before any work is done.
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            QueryProcessor processor = new QueryProcessor();
            return processor.ProcessInternal(query, context);
        }

        private IQueryResult ProcessInternal(string query, IQueryExecutionContext context)
        {
            // Parsing happens before the identity check, so a malformed query fails even when the
            // context has no primary identity.
            QueryExpr queryExpr = SWQLParser.Parse(query);
            Dump("Parsed query:", queryExpr);

            ILimitationProvider limitationProvider = context.LimitationProvider;

            IIdentity identity = context.PrimaryIdentity;
            if (identity == null)
            {
                throw new ArgumentException("query execution context does not contain a primary identity", "context");
            }

            IAccessControlResolver acr = context.AccessControlResolver;

            Schema schema = context.Schema;

            PreProcessorState preProcessorState;
            // Only the first select statement of the parsed expression is processed. The
            // preProcessorState output carries the providers and the root entity that Execute uses
            // later.
            SelectStatement selectStatement = PreProcessor.Process(queryExpr.SelectStatements[0],
                                                                   schema, context.DataProviderCatalog, new PreProcessorStepFactory(),
                                                                   limitationProvider, identity, acr,
                                                                   out preProcessorState);

            if (limitationProvider.SupportStorageLimitation)
            {
                // The statement is wrapped in a one-element QueryExpr because ApplyLimitations
                // works on whole expressions. The first statement of the result replaces the
                // preprocessed one.
                SelectStatement processedSelectStatement = ApplyLimitations(schema,
                                                                            new QueryExpr(new[] { selectStatement }),
                                                                            limitationProvider,
                                                                            identity).SelectStatements[0];
                selectStatement = processedSelectStatement;
                Dump("After storage limitation:", selectStatement);
            }

            var limitationIds = from lim in selectStatement.Withs.OfType<WithLimitationClause>()
                                      select lim.LimitationID;
            // IDs are added to QueryExecutionContext.Current, not to the context argument. An ID
            // that is already present is skipped, so a limitation that appears twice is recorded
            // once.
            foreach (int id in limitationIds)
            {
                if (!QueryExecutionContext.Current.LimitationIDs.Contains(id))
                {
                    QueryExecutionContext.Current.LimitationIDs.Add(id);
                }
            }

            return Execute(selectStatement, context, preProcessorState);
        }

        private IQueryResult Execute(SelectStatement selectStatement,
                                              IQueryExecutionContext context,
                                              PreProcessorState preProcessorState)
        {
            QueryPlan queryPlan;

            // The pass-through path skips logical optimisation. The normalised statement is handed
            // to the first provider in preProcessorState, and the original statement is passed
            // alongside it.
            if (PassThroughEvaluator.CanExecuteUsingPassThrough(context.DataProviderCatalog, preProcessorState, selectStatement))
            {
                SelectStatement passThroughSelectStatement = PassthroughQueryNormalizer.Normalize(selectStatement, preProcessorState);
                queryPlan = PassThroughQueryPlanGenerator.GenerateQueryPlan(selectStatement, passThroughSelectStatement, preProcessorState.Providers[0], preProcessorState);
                DumpQueryPlan(queryPlan, "After PassThroughQueryPlanGenerator");
            }
            else
            {
                queryPlan = QueryPlanGenerator.GenerateLogicalQueryPlan(selectStatement, context.DataProviderCatalog, preProcessorState);
                DumpQueryPlan(queryPlan, "After QueryPlanGenerator");

                // Relation elimination runs before selection pushdown, so pushdown works on the
                // tree after surplus joins and scans are removed. Each optimiser rewrites
                // queryPlan in place.
                RelationElimination relationElimination = new RelationElimination();
                relationElimination.ProcessQueryPlan(queryPlan);
                DumpQueryPlan(queryPlan, "After RelationElimination");

                SelectionPushdown selectionPushdown = new SelectionPushdown();
                selectionPushdown.ProcessQueryPlan(queryPlan);
                DumpQueryPlan(queryPlan, "After SelectionPushdown");
            }

            // Both paths meet here, where the plan is compiled into the physical operator tree
            // that readers execute.
            PhysicalQueryPlan.OpBase op = QueryCompiler.Compile(queryPlan, context.DataProviderCatalog);
            DumpQuery(op);
            
            // The lambda captures the compiled op, so each GetReader call builds a new
            // TupleResultReader over the same op. The flag tells the reader whether the op returns
            // raw XML.
            return new QueryResult(()=>new TupleResultReader(op, preProcessorState.RootEntity, op is ReturnRawXmlOp, new QueryExpr(new []{selectStatement})));
        }

        /// <summary>
        /// Defers reader construction to the supplied factory, which is called again on every
        /// GetReader.
        /// </summary>
        private class QueryResult : IQueryResult
        {
            private readonly Func<IQueryResultReader> readerMaker;

            public QueryResult(Func<IQueryResultReader> readerMaker)
            {
                this.readerMaker = readerMaker;
            }

            public IQueryResultReader GetReader()
            {
                return readerMaker();
            }
        }

        private static void Dump(string title, SwqlExpression swql)
        {
            // Unlike the plan dumps, this method does not check IsDebugEnabled, so swql.ToString
            // runs on every call.
            log.Debug(title);
            log.Debug(swql.ToString());
            log.Debug("");
        }

        private void DumpQueryPlan(QueryPlan queryPlan, string title)
        {
            // The XML text is built only when debug logging is on.
            if (log.IsDebugEnabled)
            {
                StringWriter writer = new StringWriter();
                XmlTextWriter xmlWriter = new XmlTextWriter(writer);
                xmlWriter.Formatting = Formatting.Indented;
                XmlDumper dumper = new XmlDumper(xmlWriter);
                dumper.Dump(queryPlan.Root);
                log.Debug(title);
                log.Debug(writer.ToString());
            }
        }

        private static void DumpQuery(PhysicalQueryPlan.OpBase op)
        {
            if (log.IsDebugEnabled)
            {
                StringWriter writer = new StringWriter();
                XmlTextWriter xmlWriter = new XmlTextWriter(writer);
                xmlWriter.Formatting = Formatting.Indented;
                PhysicalQueryPlanDumper dumper = new PhysicalQueryPlanDumper(xmlWriter);
                dumper.Dump(op);
                log.Debug("Compiled Physical Query");
                log.Debug(writer.ToString());
            }
        }

        private List<IDataProvider> GetDataProviders(IDataProviderCatalog catalog, PreProcessorState parserState)
        {
            //Discover Data providers
            HashSet<string> providerNames = new HashSet<string>();
            IdentifyProviderName(parserState, providerNames);


            List<IDataProvider> result = new List<IDataProvider>();
            IDataProvider provider;
            foreach (var item in providerNames)
            {
                if (!catalog.TryGetDataProvider(item, out provider))
                {
                    throw new QueryExecutionException(string.Format("Unknown provider {0}.", item));
                }
                result.Add(provider);
            }
            return result;
        }


        /// <summary>
        /// Walk through each entity in the query and identify the provider name.
        /// </summary>
        /// <param name="queryState"></param>
        /// <param name="providerNames"></param>
        private void IdentifyProviderName(PreProcessorState queryState, HashSet<string> providerNames)
        {
            foreach (var source in queryState.Sources)
            {
                foreach (var table in source.Tables)
                {
                    providerNames.Add(table.Table.ProviderName);
                }
            }

            foreach (PreProcessorState state in queryState.SubQueries.Values)
            {
                IdentifyProviderName(state, providerNames);
            }
        }

        private QueryExpr ApplyLimitations(ISchema schema, QueryExpr query,
            ILimitationProvider limitationProvider, IIdentity identity)
        {
            // A null provider leaves the query unchanged; otherwise the provider returns the
            // limited expression.
            if (limitationProvider == null)
            {
                return query;
            }
            return limitationProvider.ApplyLimitations(schema, query, identity);
        }
    }
}
