/*
 * Runs report tables over a user-written SWQL query sent through the information service's Query
 * call. CreateQuery lets the base class build the query with the command text as its source and
 * then passes the result through ResolveMacros. ResolveMacros replaces time-frame and
 * query-context macros in the query text only. Query sends the resolved text and parameters to a
 * newly created proxy that is disposed after the call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting
{
	public class DataTableQueryCustomSWQL : DataTableQueryBase
	{
        public DataTableQueryCustomSWQL(IInformationServiceProxyCreator proxy, IDataSourceFieldProvider provider, DataSource dataSource)
            : base(dataSource, proxy, provider, new OperatorProvider())
        {
        }

        /// <summary>
        /// The parentheses let the base builder use the user's SWQL as a sub-query source.
        /// </summary>
        public override string FromEntity
        {
            get { return string.Format("({0})", DataSource.CommandText); }
        }

        /// <summary>
        /// Every provider field becomes an implicit selection with a fresh Guid RefID.
        /// </summary>
        protected override IEnumerable<QField> GetImplicitFields()
        {
            return Provider.GetFields().Select(n => new QField { RefID = Guid.NewGuid(), FieldRef = n.RefID }).ToArray();
        }

        public override IQueryResult CreateQuery()
        {
            var result = base.CreateQuery();
            return ResolveMacros(result);
        }

        /// <summary>
        /// The time-frame context is set only when a time frame exists, and QueryContext entries
        /// are added as extra macros after it. The returned result is a new object that carries the
        /// original parameter dictionary and only the query text is rewritten.
        /// </summary>
        public IQueryResult ResolveMacros(IQueryResult result)
        {
            var macroProcessor = new DataTableMacroProcessor();
            if (TimeFrame != null)
            {
                IMacroProcessorContext context = MacroProcessingContextFactory.GetDefaultMacroProcessingContext(
                TimeFrame.Start, TimeFrame.End);
                macroProcessor.Context = context;
            }

            if (DataSource.QueryContext != null)
            {
                foreach (var c in DataSource.QueryContext)
                {                    
                    macroProcessor.Context.Macros.Add(new MacroContext(c.Key, c.Value, MacroProcessingContext.DefaultFormattingString));
                }
            }

            return new QueryResult()
            {
                Query = macroProcessor.ParseMacros(result.Query),
                Parameters = result.Parameters
            };
        }

        public override DataTable Query(IQueryResult result)
        {
            using (var proxy = ProxyCreator.Create())
            {
                return proxy.Query(result.Query, result.Parameters);
            }
        }
        
    }
}
