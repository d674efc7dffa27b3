/*
 * Streams an entity's rows from a data provider as query tuples, using a filtered relation when
 * the provider supports filters and a prefetch filter with a query expression exists. Each row
 * passes through one reused mapper, and time, row count and scan type are logged when enumeration
 * ends.
 */
namespace ValteMex.Data.Query.PhysicalQueryPlan
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;

	using ValteMex.Data.Entity.SchemaModel;
	using ValteMex.Data.SWQL.AST;

	internal class ProviderScanOp : ScanOp
	{
		internal ProviderScanOp(EntityRef entityReference, IDataProvider provider, IQueryStatisticsService statsService)
			: base(entityReference.Columns.ToArray(), statsService)
		{
			if (provider == null)
				throw new ArgumentNullException("provider");
			this.provider = provider;
			this.nq = entityReference;
		}

		internal EntityRef EntityRef
		{
			[DebuggerStepThrough]
			get { return this.nq; }
		}

		private readonly
			IDataProvider provider;
		private readonly
			EntityRef nq;

		internal override IEnumerator<IToople> GetEnumeratorInternal()
		{
			// The same mapper is yielded for every row and only its wrapped tuple changes, so
			// callers read values before advancing.
			ToopleMapper tupleWrapper = new ToopleMapper(this.referencedProperties);

			Stopwatch watch = Stopwatch.StartNew();
			int rows = 0;
			QueryStatisticsType scanOpType = QueryStatisticsType.SQL;
			try
			{
				foreach (var t in this.CreateRelation(this.provider, tupleWrapper.PropertySet, out scanOpType))
				{
					rows++;
					tupleWrapper.WrappedToople = t;
					yield return tupleWrapper;

				}
			}
			finally
			{
				// Runs on completion or early disposal, so partial scans log the rows actually
				// produced.
				watch.Stop();
				StatisticsService.LogToStatistics(EntityRef.FullName, watch.Elapsed, rows, scanOpType);
			}
		}

		protected virtual IEnumerable<IToople> CreateRelation(IDataProvider dataProvider, ICollection<IProperty> properties, out QueryStatisticsType scanOpType)
		{
			PrefetchFilter prefetchFilter = dataProvider.EntitySupportsFilters(this.EntityRef)
				? PrefetchFilterManager.Current.GetFilter(this.EntityRef)
				: null;

			// A missing filter or null expression means the plain relation and the SQL statistic
			// type.
			scanOpType = prefetchFilter?.QueryExpression != null ? QueryStatisticsType.FilterScanOp : QueryStatisticsType.SQL;

			return prefetchFilter?.QueryExpression != null
				? dataProvider.CreateFilteredRelation(this.EntityRef, properties, prefetchFilter.QueryExpression)
				: dataProvider.CreateRelation(this.EntityRef, properties);
		}
	}
}
