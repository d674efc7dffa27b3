/*
 * Builds report tables over the MasterEntity of a data source, optionally restricted to specific
 * entity URIs. CorrectFilter first lets the base class correct the filter and then, when URIs are
 * given, ANDs a match on the entity's Uri field onto it. Date columns go through the base
 * conversion and then HandleLocalAndUtcDates, CreateQuery passes the base query through
 * CreateQueryWithNoLock, and Query executes it through a disposed proxy.
 */
using System;
using System.Data;
using System.Linq;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Reporting;
using ValteMex.Reporting.Extensions;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting
{
    public class DataTableQueryEntities : DataTableQueryBase
    {
        public DataTableQueryEntities(IInformationServiceProxyCreator proxy, IDataSourceFieldProvider provider, DataSource dataSource)
            : base(dataSource, proxy, provider, new OperatorProvider())
        { }

        public override string FromEntity
        {
            get { return DataSource.MasterEntity; }
        }

        public override DataTable Query(IQueryResult result)
        {
            using (var proxy = ProxyCreator.Create())
            {
                return proxy.Query(result.Query, result.Parameters);
            }
        }

        protected override Filter CorrectFilter(ParseContext context)
        {
            var state = base.CorrectFilter(context);
            // A null or empty URI list leaves the base result untouched.
            if (DataSource.EntityUri is null || DataSource.EntityUri.Length == 0)
                return state;
            
            var field = Provider.GetField(new FieldRef(DataSource.MasterEntity, "Uri"));
            // Builds one "Uri = value" test per URI, joined by OR. Two URIs u1 and u2 give OR(Uri
            // = u1, Uri = u2).
            var uriOperator = new Expr(ExprType.Operator, "OR", DataSource.EntityUri.Select(n =>
                new Expr(ExprType.Operator, "=", new Expr(ExprType.Field, field.RefID), new Expr(ExprType.Constant, n))).ToArray());

            // The base filter is copied rather than modified, so whatever object the base returned
            // keeps its own expression.
            if (state is null)
                state = new Filter();
            else
                state = state.ShallowCopy();

            // The URI condition is used on its own when there is no existing expression, and ANDed
            // with it otherwise.
            if (state.Expression is null)
                state.Expression = uriOperator;
            else
                state.Expression = new Expr(ExprType.Operator, "AND", state.Expression, uriOperator);

            return state;
        }

        protected override string HandleDateTimeKind(string columnName, Field field)
        {
            columnName = base.HandleDateTimeKind(columnName, field);
            columnName = HandleLocalAndUtcDates(columnName, field);

            return columnName;
        }

        public override IQueryResult CreateQuery()
        {
            return CreateQueryWithNoLock(base.CreateQuery());
        }
    }
}
