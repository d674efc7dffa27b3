/*
 * Inner hash join of two inputs, where the caller picks the outer child by index. The inner input
 * is read fully into a dictionary keyed by join values. Prefetch filters built from the join
 * condition and the buffered rows are registered next. Then the outer input is streamed, and each
 * match yields one joined row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
	internal abstract class IndexedInnerJoinOp : OpBase
	{
		private readonly IList<TypeInformation> keyPairTypes;
		private readonly IList<Func<IToople, object>[]> keyValueGetterPairs;
		private readonly ToopleMetadata toopleMetadata;

		internal Expression Condition { get; private set; }
		/// <summary>
		/// Needs at least two inputs; only the first two shape the output metadata.
		/// </summary>
		protected IndexedInnerJoinOp(IList<OpBase> inputs, Expression condition, IList<TypeInformation> keyPairTypes, IList<Func<IToople, object>[]> keyValueGetterPairs, IQueryStatisticsService statsService)
			: base(statsService)
		{
			if (inputs == null)
				throw new ArgumentNullException("inputs");
			if (keyPairTypes == null)
				throw new ArgumentNullException("keyPairTypes");
			if (keyValueGetterPairs == null)
				throw new ArgumentNullException("keyValueGetterPairs");

			foreach (OpBase op in inputs)
			{
				Children.Add(op);
			}

			this.keyPairTypes = keyPairTypes;
			this.keyValueGetterPairs = keyValueGetterPairs;
			// setup our metadata based on our inputs
			var firstChildToopleMetadata = Children[0].ToopleMetadata;
			var secondChildToopleMetadata = Children[1].ToopleMetadata;
			var tempFields = new FieldMetadata[firstChildToopleMetadata.Fields.Count + secondChildToopleMetadata.Fields.Count];
			firstChildToopleMetadata.Fields.CopyTo(tempFields, 0);

			int offset = firstChildToopleMetadata.Fields.Count;
			// Second-input fields are renumbered after the first's: with 3 and 2 fields, the
			// output has indices 0 to 4, and the second input's field 0 becomes 3.
			for (int i = 0; i < secondChildToopleMetadata.Fields.Count; i++)
			{
				tempFields[offset + i] = new FieldMetadata(offset + i,
														   secondChildToopleMetadata.Fields[i].Name,
														   secondChildToopleMetadata.Fields[i].FieldType);
			}
			toopleMetadata = new ToopleMetadata(tempFields);
			Condition = condition;
		}

		internal override ToopleMetadata ToopleMetadata
		{
			get { return toopleMetadata; }
		}

		protected IEnumerator<IToople> GetEnumeratorInternal(int outerSource, int innerSource)
		{
			Stopwatch watch = Stopwatch.StartNew();
			var tuple = new ToopleJoin(toopleMetadata);
			var nullTuples = new IToople[]
				{
					ToopleFactory.MakeToople(Children[0].ToopleMetadata, DBNull.Value),
					ToopleFactory.MakeToople(Children[1].ToopleMetadata, DBNull.Value)
				};
			var indexComparer = new IndexedJoinIndexComparer(keyPairTypes.Select(TypeHelper.GetTypeEqualityComparer).ToArray());
			var index = new Dictionary<object[], EnumerableBuffer<IToople>>(indexComparer);
			long tupleCount = 0;

			// The outer slot holds an all-NULL row while indexing, so key getters see a complete
			// joined tuple.
			tuple.Tooples[outerSource] = nullTuples[outerSource];

			foreach (IToople toople in Children[innerSource])
			{
				tuple.Tooples[innerSource] = toople;

				// A fresh key array per row, since it becomes the dictionary key; a key with a
				// NULL component never equals another, so such rows never match.
				object[] joinKey = keyValueGetterPairs.Select(keyValueGetterPair => keyValueGetterPair[innerSource](tuple)).ToArray();

				EnumerableBuffer<IToople> joinedTuples;
				if (!index.TryGetValue(joinKey, out joinedTuples))
				{
					index[joinKey] = joinedTuples = new EnumerableBuffer<IToople>();
				}
				joinedTuples.Add(toople.Clone() as IToople);
				tupleCount++;
			}

			int rows = 0;

			try
			{
				// An empty inner input yields no rows, and the outer input is never enumerated.
				if (tupleCount > 0)
				{
					// Registered before the outer input is enumerated, using the left input's
					// field count, whether the inner side is the right one, and all buffered inner
					// rows.
					Dictionary<IEntityReference, PrefetchFilter> prefetchModifiers = PrefetchFilterBuilder.Build(Condition, tuple, Children[0].ToopleMetadata.Fields.Count, innerSource > 0, tupleCount, index.Values.SelectMany(x => x));
					PrefetchFilterManager.Current.AddFilters(prefetchModifiers);

					// Reused for every outer row because lookups do not store it.
					object[] outerKey = new object[keyValueGetterPairs.Count];
					foreach (IToople t in Children[outerSource])
					{
						// The inner slot is reset to NULLs before computing the key, so getters
						// never see the previous match.
						tuple.Tooples[innerSource] = nullTuples[innerSource];
						tuple.Tooples[outerSource] = t;

						for (int i = keyValueGetterPairs.Count - 1; i >= 0; i--)
							outerKey[i] = keyValueGetterPairs[i][outerSource](tuple);

						EnumerableBuffer<IToople> joinedTuples;
						if (index.TryGetValue(outerKey, out joinedTuples))
						{
							foreach (IToople tuple1 in joinedTuples)
							{
								tuple.Tooples[innerSource] = tuple1;
								rows++;
								// The same tuple object is yielded for every match; consumers must
								// copy it before advancing.
								yield return tuple;
							}
						}
					}
				}
			}
			finally
			{
				watch.Stop();
				// Outer child 0 is logged as a left join, otherwise as a right join.
				var queryStatisticsType = (outerSource == 0 ? QueryStatisticsType.LeftIndexedInnerJoinOp : QueryStatisticsType.RightIndexedInnerJoinOp);
				StatisticsService.LogToStatistics(string.Empty, watch.Elapsed, rows, queryStatisticsType);
			}
		}
	}
}
