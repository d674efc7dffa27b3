using ValteMex.Data.Federation;
using ValteMex.Data.Query.LogicalQueryPlan;
using ValteMex.Data.Query.Optimizer;
using ValteMex.Data.Query.PhysicalQueryPlan;
using ValteMex.Data.Query.Processor;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.SWQL.ParseTree;
using ValteMex.Data.Utility;
using ValteMex.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;



namespace ValteMex.Data.Query.Engine
{
    internal sealed class QueryProcessor : IQueryProcessor
	{
        private static readonly Log log = new Log();

        /// <summary>
        /// Three of the dependencies are checked and throw ArgumentNullException when null; all
        /// four are stored for building preprocessor steps and the returned plan.
        /// </summary>
        public QueryProcessor(IFederatedSiteRegistry federatedSiteRegistry, IFederationSettingsProvider federatedSettingsProvider,
            ISiteEntityLookup siteEntityLookup, IQueryStatisticsService queryStatisticsService)
		{
			ArgumentCheck.NotNull(federatedSiteRegistry, "federatedSiteRegistry");
			ArgumentCheck.NotNull(queryStatisticsService, "queryStatisticsService");
			ArgumentCheck.NotNull(siteEntityLookup, "siteEntityLookup");

			_federatedSiteRegistry = federatedSiteRegistry;
            _federatedSettingsProvider = federatedSettingsProvider;
            _siteEntityLookup = siteEntityLookup;
			_queryStatisticsService = queryStatisticsService;
		}

		public IQueryExecutionPlan CompileQueryExecutionPlan(string query, IQueryExecutionContext context)
		{
			if (query == null)
				throw new ArgumentNullException("query");
			if (context == null)
				throw new ArgumentNullException("context");

			QueryExpr expr = SWQLParser.Parse(query);

			// determine if advanced logging is required.
			bool logsRequested = expr.SelectStatements.Any(n => n.Withs.OfType<IWithPragmaClause>().Any(w => w.Type.Equals("LOGS")));
			// The flag is set only when the context implements the internal interface; other
			// contexts compile normally without advanced logging.
			if (logsRequested) 
			{
				var queryContext = context as IQueryExecutionContextInternal;
				if (queryContext != null) 
					queryContext.EnableAdvancedLogging = logsRequested;
			}
			
			Dump("Parsed query:", expr);
			// The identity check runs after parsing, so a malformed query fails with the parser's
			// error before this one.
			if (context.PrimaryIdentity == null)
			{
				throw new ArgumentException("query execution context does not contain a primary identity", "context");
			}
			// A new preprocessor is built on every call, with a step factory bound to this context
			// and the federation services.
			var preProcessor = new PreProcessor(new DefaultPreProcessorPlan(new PreProcessorStepFactory(context, _federatedSiteRegistry, _federatedSettingsProvider, _siteEntityLookup)));
			PreProcessorState preProcessorState;
			// Only the first select statement is processed; the out state carries data into
			// logical plan generation and decides whether the plan is cacheable.
			var selectStatement = preProcessor.Process(expr.SelectStatements[0], out preProcessorState);

			// add any limitation IDs to the context object.
			var limits = selectStatement.Withs.OfType<WithLimitationClause>().Select(lim => lim.LimitationID);
			// Duplicates are skipped, so an ID named twice in the query or already in the context
			// ends up in the list once.
			foreach(var id in limits)
			{
				if (!context.LimitationIDs.Contains(id)) 
					context.LimitationIDs.Add(id);
			}

			return Execute(selectStatement, preProcessorState, context);
		}

		IQueryExecutionPlan Execute(SelectStatement selectStatement, PreProcessorState preProcessorState, IQueryExecutionContext context)
		{
			QueryPlan logicalPlan = LogicalQueryPlanFacade.GenerateLogicalQueryPlan(selectStatement, context.DataProviderCatalog, preProcessorState);
            
			if (log.IsTraceEnabled)
			{
				log.Trace("Initial logical queryplan:");
				log.Trace(LogicalQueryPlanUtils.DumpQueryPlan(logicalPlan));
			}

			// Optimize's result is not used, so it works on the plan object passed in.
			if (logicalPlan.ShouldBeOptimized)
				QueryPlanOptimizer.Optimize(logicalPlan);
			
			PhysicalQueryPlan.PhysicalQueryPlan queryPlanGt = QueryCompiler.Compile(logicalPlan, context.DataProviderCatalog, _queryStatisticsService);

			DumpQuery(queryPlanGt.Root);

		    // This reads QueryExecutionContext.Current, not the context parameter, so the flag set
		    // during compilation shows up here only when that context is the current one.
		    bool advancedLogging = (QueryExecutionContext.Current as IQueryExecutionContextInternal)?.EnableAdvancedLogging ??
		                           false;

            return new QueryExecutionPlan(
				queryPlanGt, 
				logicalPlan.ReturnFormat,
				selectStatement.Withs.Any(w => w is IWithQueryPlanClause),
				selectStatement.Withs.Any(w => w is IWithPragmaClause && ((w as IWithPragmaClause).Type.Equals("QUERYSTATS"))),
                advancedLogging,
				selectStatement,
				this._queryStatisticsService,
                preProcessorState.QueryPlanCacheable
            );
		}

		private static void Dump(string title, SwqlExpression swql)
		{
			log.Debug(title);
			log.Debug(swql.ToString());
			log.Debug("");
		}

        /// <summary>
        /// The XML dump of the physical plan is built only when debug logging is on, so normal runs
        /// skip that work.
        /// </summary>
        private static void DumpQuery(OpBase op)
        {
            if (log.IsDebugEnabled)
            {
                var sw = new StringWriter();
                var xmlWriter = new XmlTextWriter(sw) {Formatting = Formatting.Indented};
                var dumper = new PhysicalQueryPlanDumper(xmlWriter);
                dumper.Dump(op);
                log.Debug("Compiled Physical Query");
                log.Debug(sw.ToString());
            }
        }

		private class QueryExecutionPlan : IQueryExecutionPlan
		{
            private readonly PhysicalQueryPlan.PhysicalQueryPlan _physicalQueryPlan;
            private readonly IQueryStatisticsService _queryStatisticsService;

		    public QueryExecutionPlan(PhysicalQueryPlan.PhysicalQueryPlan physicalQueryPlan, XmlReturnFormat returnFormat, bool returnQueryPlan, bool returnQueryStats, bool returnLogs, ISelectStatement selectStatement, IQueryStatisticsService queryStatisticsService, bool cacheable)
			{
			    this._physicalQueryPlan = physicalQueryPlan;
				ReturnFormat = returnFormat;
				ReturnQueryPlan = returnQueryPlan;
				ReturnQueryStats = returnQueryStats;
				ReturnLogs = returnLogs;
				this.Query = selectStatement;
				this._queryStatisticsService = queryStatisticsService;
                this.Cacheable = cacheable;
            }		

            public IExecutionCoalescenceContext CreateCurrentExecutionCoalescenceContext()
            {
                throw new NotSupportedException();
            }

		    /// <summary>
		    /// Each call returns a new reader over the same physical plan; statistics are switched
		    /// on for the active query only when QUERYSTATS was requested, and a null service is
		    /// skipped.
		    /// </summary>
		    public IQueryResultReader GetReader()
		    {
		        if (ReturnQueryStats)
		        {
		            this._queryStatisticsService?.EnableForActiveQuery();
		        }

                return new TupleResultReader(this._physicalQueryPlan);
            }

            public IReadOnlyList<FieldMetadata> FieldMetadata => _physicalQueryPlan.Root.ToopleMetadata.Fields;

            public XmlReturnFormat ReturnFormat { get; }

            public bool ReturnQueryPlan { get; }

            public bool ReturnQueryStats { get; }

            public bool ReturnLogs { get; }

            public ISelectStatement Query { get; }

		    public void DumpPhysicalQueryPlan(XmlWriter writer)
		    {
                new PhysicalQueryPlanDumper(writer).Dump(this._physicalQueryPlan.Root);
		    }

            public bool Cacheable { get; }
		}

        private readonly IFederatedSiteRegistry _federatedSiteRegistry;
        private readonly IFederationSettingsProvider _federatedSettingsProvider;
        private readonly ISiteEntityLookup _siteEntityLookup;
        private readonly IQueryStatisticsService _queryStatisticsService;
	}
}
