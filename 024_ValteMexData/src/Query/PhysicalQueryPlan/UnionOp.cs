using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
	/// <summary>
	/// This is the equivalent of a UNION ALL statement in SQL. Other than the UNION ALL naming (which avoids the concepts surrounding UNION DISTINCT), this class very closely matches the logic of the SqlServer LogicalOp.Concat constant (actually SqlServer uses it for both UNION and UNION ALL).
	/// </summary>
	internal class UnionOp: OpBase
	{
		private readonly ToopleMetadata toopleMetadata;
        private readonly IQueryEngineSettings queryEngineSettings;

		/// <summary>
		/// Child ops are added in the order given, and column compatibility is checked by position
		/// against the first child, so the first input sets the reference types.
		/// </summary>
		internal UnionOp(IEnumerable<OpBase> inputs, IList<FieldMetadata> fieldMetadata, IQueryStatisticsService statsService, IQueryEngineSettings queryEngineSettings)
			: base(statsService)
		{
			ArgumentCheck.NotNull(inputs, "inputs");
			ArgumentCheck.NotNull(fieldMetadata, "fieldMetadata");
            ArgumentCheck.NotNull(queryEngineSettings, "queryEngineSettings");

            this.queryEngineSettings = queryEngineSettings;

			foreach(OpBase op in inputs)
			{
				Children.Add(op);
			}

            toopleMetadata = new ToopleMetadata(fieldMetadata);

			//This code numbers columns by index regardless of whether they are aliased or not... somewhat arbitrary but not exactly wrong
			var set0 = Children[0].ToopleMetadata;
			foreach(OpBase child in Children.Skip(1))
			{
				var set = child.ToopleMetadata;
				if (set.Fields.Count != set0.Fields.Count)
					throw new InvalidOperationException(
						"All queries combined using a UNION operator must have an equal number of expressions in their target lists.");
				for(int i = 0; i < set0.Fields.Count; i++)
				{
					if (!TypeHelper.AreCompatibleTypes(
						set0.Fields[i].FieldType,
						set.Fields[i].FieldType))
						throw new InvalidOperationException(string.Format(
							"Output type for column {0} does not match across the union. {1} is not compatible with {2}.",
							i, set0.Fields[i].FieldType, set.Fields[i].FieldType));
				}
			}
		}

		internal override ToopleMetadata ToopleMetadata
		{
			get { return toopleMetadata; }
		}

		internal override IEnumerator<IToople> GetEnumeratorInternal()
		{
		    var watch = Stopwatch.StartNew();

		    int rows = 0;

            IEnumerable<IToople> tooples;

            // A positive setting enumerates the children on parallel threads with rows in no fixed
            // order; zero or less enumerates them one after another on this thread.
            var unionParallelism = queryEngineSettings.UnionDegreeOfParallelism;
            if (unionParallelism > 0)
            {
                // The context and thread id are captured here so that worker threads can rebuild
                // the context and the calling thread can be recognised and left as it is.
                var currentContext = QueryExecutionContext.Current;
                int currentThreadId = Thread.CurrentThread.ManagedThreadId;
                tooples = 
                    Children.AsParallel().WithDegreeOfParallelism(unionParallelism).AsUnordered() // each op to a different thread
                    .SelectMany(op => EnumeratePossiblyInNewThread(EnumerateChildOp(toopleMetadata, op), currentContext, currentThreadId)); // enumerate result of each child op
            }
            else
            {
                tooples = 
                    Children.SelectMany(op => EnumerateChildOp(toopleMetadata, op)); // enumerate result of each child op
            }

            // The finally block also runs when a consumer stops early or disposes the enumerator,
            // so partial row counts and elapsed time still get logged.
            try
		    {
		        foreach (IToople toople in tooples)
		        {
		            rows++;
		            yield return toople;
		        }
		    }
		    finally
		    {
                watch.Stop();
                StatisticsService.LogToStatistics(string.Empty, watch.Elapsed, rows, QueryStatisticsType.UnionOp);
		    }
		}

        /// <summary>
        /// PLINQ may run a delegate on the calling thread, and that thread already has its context,
        /// so only other threads get the setup.
        /// </summary>
        private static IEnumerable<T> EnumeratePossiblyInNewThread<T>(IEnumerable<T> enumerable, IQueryExecutionContext originalContext, int parentThreadId)
        {
            return Thread.CurrentThread.ManagedThreadId != parentThreadId 
                ? EnumerateWithThreadSetup(enumerable, originalContext) 
                : enumerable;
        }

        /// <summary>
        /// The setup runs when enumeration starts on the worker, not when this method is called,
        /// because this is an iterator.
        /// </summary>
        private static IEnumerable<T> EnumerateWithThreadSetup<T>(IEnumerable<T> enumerable, IQueryExecutionContext originalContext)
        {
            var backupContext = QueryExecutionContext.Current;
            try
            {
                QueryExecutionContext.Current = new QueryExecutionContext(originalContext);

                PrefetchFilterManager.ThreadInit();

                foreach (var item in enumerable)
                {
                    yield return item;                
                }
            }
            finally
            {
                // Cleanup runs in the reverse order of the setup, and the worker's previous
                // context is put back so the pooled thread is left as it was found.
                PrefetchFilterManager.ThreadCleanup();

                QueryExecutionContext.ReleaseAndReplaceCurrent(backupContext);
            }
        }

        private static IEnumerable<IToople> EnumerateChildOp(ToopleMetadata toopleMetadata, IEnumerable<IToople> op)
        {
            // use a fresh destination toople for each row to avoid aliasing and to avoid racing on the destination tooples when inputs get enumerated in parallel
            foreach (var srcToople in op)
            {
                var dstToople = ToopleFactory.MakeToople(toopleMetadata);
                dstToople.CopyValuesFrom(srcToople);
                yield return dstToople;
            }
        }
	}
}
