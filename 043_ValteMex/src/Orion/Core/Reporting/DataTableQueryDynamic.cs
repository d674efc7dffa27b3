/*
 * Builds report tables over an entity model, with MasterEntity as the query source and the base
 * class generating the query. Validate adds time-field conditions to a temporary filter for the
 * base validation and then puts the original filter back. CorrectFilter can add not-null
 * conditions on the keys of navigation hops reached by selected fields before the base correction
 * runs. The app setting read in the field initializer switches this on, and it is on when the
 * setting is absent. CreateQuery passes the built query through CreateQueryWithNoLock, and Query
 * executes it through a proxy that is disposed after the call.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Reporting;
using ValteMex.Reporting.Extensions;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting
{
    public class DataTableQueryDynamic : DataTableQueryBase
    {
        /// <summary>
        /// The feature is enabled when the setting is missing or equals "1". Any other value,
        /// including "true", disables it.
        /// </summary>
        private readonly bool hideEmptyRowsEnabled = (ConfigurationManager.AppSettings["DataTableQueryDynamicEmptyRowsFilteringEnabled"] ?? "1") == "1";

        public DataTableQueryDynamic(IInformationServiceProxyCreator proxy, IDataSourceFieldProvider provider, DataSource dataSource)
            : base(dataSource, proxy, provider, new OperatorProvider())
        { }

        /// <summary>
        /// Builds "expr OR NOT expr" from the same expression object and returns null for null
        /// input.
        /// </summary>
        private static Expr MakeExprAlwaysTrue(Expr expr)
		{
			if (expr is null)
                return null;

			return new Expr(ExprType.Operator, "OR", expr, new Expr(ExprType.Operator, "NOT", expr));
		}

        public override void Validate()
        {
            var origFilter = Filter;
            // The shallow copy lets a new Expression be assigned without changing the caller's
            // Filter object.
            Filter = Filter is null ? new Filter() : Filter.ShallowCopy();
            
            // Collects every referenced field plus the master entity's ObservationTimestamp, keeps
            // those the provider resolves as time fields and takes their distinct RefIDs.
            var refs = (from f in GetAllReferencedFields().Concat(new[] { new FieldRef(this.FromEntity, "ObservationTimestamp") })
                       let tf = Provider.TryGetTimeField(f, out var value) ? value : null
                       where tf is not null
                       select tf.RefID).Distinct();
            if (refs.Any())
            {
                // For each time field, a condition comparing it with a fixed timestamp constant
                // using "<" is ANDed onto the temporary filter's expression.
                var values = refs.Select(f => new Expr(ExprType.Operator, "<", new Expr(ExprType.Field, f), new Expr(ExprType.Constant, "1971-01-01 00:00:00 +00:00")));
                Filter.Expression = Filter.Expression.JoinAllWithAnd(values.ToArray());
            }
            
            base.Validate();

            // return original filter back
            Filter = origFilter;
        }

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

        /// <summary>
        /// The base conversion runs first, and its result is then passed to HandleLocalAndUtcDates.
        /// </summary>
        protected override string HandleDateTimeKind(string columnName, Field field)
        {
            columnName = base.HandleDateTimeKind(columnName, field);
            columnName = HandleLocalAndUtcDates(columnName, field);

            return columnName;
        }

        protected override Filter CorrectFilter(ParseContext context)
        {
			// if required - then go thorough all extra fields that were joined implicitly and add filters
	        // that will always return empty rows if all the linked values are null
	        // this removes rows with no/null information (such rows that are nulls typically displays all nulls)
	        if (hideEmptyRowsEnabled)
	        {
		        IEnumerable<FieldRef> exprRefs = Array.Empty<FieldRef>();

		        foreach (var fieldRef in Fields.Select(f => Provider.GetField(f.FieldRef)))
		        {
					// flatten
					var navParts = new List<string>();
			        // The Select mutates navParts, so the immediate ToArray keeps each item's path
			        // prefix fixed to a single pass. Enumerating the query again would keep
			        // appending to the list. For path items A then B, A gets prefix "" and path
			        // "A", and B gets prefix "A" and path "A.B".
			        var navProps = fieldRef.NavigationPathItems.Select(i =>
					{
				        var currentNavPath = string.Join(".", navParts); // 1 pass is one part only, so it is initially empty (for self)
						navParts.Add(i.Name);
				        return new
						{
					        navPathPartWithoutSelf = currentNavPath,
					        navPathPart = string.Join(".", navParts),
							navLinkItem = i
						};
					}).ToArray();
					
					// hide all navigation properties that have nulled key
			        var navPropsWithoutSelect = navProps.TakeWhile(i => !Fields.Any(f => string.Equals(f.FieldRef.NavigationPath ?? "", i.navPathPartWithoutSelf, StringComparison.Ordinal) && string.Equals(f.FieldRef.EntityName, i.navLinkItem.SourceEntityName, StringComparison.Ordinal)));

			        // For each navigation hop kept by TakeWhile, every target key name becomes a
			        // field reference on the target entity at that hop's cumulative path.
			        var refsNav = navPropsWithoutSelect
						.SelectMany(r => r.navLinkItem.TargetKeyNames.Select(key => new FieldRef(r.navLinkItem.TargetEntityName, key, r.navPathPart)));
					
			        exprRefs = exprRefs.Concat(refsNav);
		        }

				// at the end remove duplicity
		        exprRefs = exprRefs.Distinct(FieldRef.FieldRefComparerFull);

				// non-null expression for all references
				var exprsNonNull = exprRefs.Select(fr => new Expr(ExprType.Operator, "ISNOTNULL", new Expr(ExprType.Field, fr)));

			    // A null filter is replaced with an empty one so that the not-null conditions have
			    // somewhere to go.
			    if (context.Filter is null)
			        context.Filter = new Filter();

				// add to filter expression as AND operator to MAIN OBJECT fields
			    context.Filter.Expression = context.Filter.Expression.JoinAllWithAnd(exprsNonNull.ToArray());
	        }

            return base.CorrectFilter(context);
        }

        /// <summary>
        /// The base query is passed through CreateQueryWithNoLock before it is returned.
        /// </summary>
        public override IQueryResult CreateQuery()
        {
            return CreateQueryWithNoLock(base.CreateQuery());
        }
    }
}
