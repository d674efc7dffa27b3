/*
 * Full outer hash join that indexes the smaller input by key and streams the larger input against
 * that index. Buffered smaller rows that never matched are emitted at the end, padded with NULLs.
 * Every output row is one ToopleJoin object reused across yields, so consumers must copy it before
 * advancing.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
	internal abstract class IndexedFullOuterJoinOp : IndexedOuterJoinOp
	{
		/// <summary>
		/// Smaller-side rows sharing a key, plus whether any larger-side row matched them.
		/// </summary>
		private class ToopleBufferItem
		{
			public EnumerableBuffer<IToople> Tooples;
			public bool IsPaired;
		}

		protected static int LeftSideIndex = 0;
		protected static int RightSideIndex = 1;

		protected IndexedFullOuterJoinOp(IList<OpBase> inputs, IList<TypeInformation> keyPairTypes, IList<System.Func<IToople, object>[]> keyValueGetterPairs, IQueryStatisticsService statisticsService)
			: base(inputs, keyPairTypes, keyValueGetterPairs, statisticsService)
		{
		}

		protected IEnumerator<IToople> GetEnumeratorInternal(int smallerSideIndex, int largerSideIndex, QueryStatisticsType queryStatisticsType)
		{
			Stopwatch watch = Stopwatch.StartNew();
			int rows = 0;
			var tuple = new ToopleJoin(toopleMetadata);
			IToople nullTupleSmall = ToopleFactory.MakeToople(Children[smallerSideIndex].ToopleMetadata, System.DBNull.Value);
			IToople nullTupleLarge = ToopleFactory.MakeToople(Children[largerSideIndex].ToopleMetadata, System.DBNull.Value);
			var indexComparer = new IndexedJoinIndexComparer(keyPairTypes.Select(TypeHelper.GetTypeEqualityComparer).ToArray());
			var index = new Dictionary<object[], ToopleBufferItem>(indexComparer);
			object[] indexKey = new object[keyValueGetterPairs.Count];
			// The larger slot holds an all-NULL row while indexing, so key getters read a complete
			// joined tuple.
			tuple.Tooples[largerSideIndex] = nullTupleLarge;

			foreach (IToople t in Children[smallerSideIndex])
			{
				tuple.Tooples[smallerSideIndex] = t;

				ToopleBufferItem bufferItem;
				for (int i = indexKey.Length - 1; i >= 0; i--)
					indexKey[i] = keyValueGetterPairs[i][smallerSideIndex](tuple);

				if (!index.TryGetValue(indexKey, out bufferItem))
				{
					// indexKey is reused per row, so it is cloned only when stored. A key with a
					// NULL component never equals any key, so each such row gets its own entry and
					// stays unpaired.
					index[CloneKey(indexKey)] = bufferItem = new ToopleBufferItem { Tooples = new EnumerableBuffer<IToople>() };
				}

				bufferItem.Tooples.Add(t.Clone() as IToople);
			}

			try
			{
				foreach (IToople t in Children[largerSideIndex])
				{
					tuple.Tooples[largerSideIndex] = t;
					// Reset before each probe, so an unmatched larger row is emitted with NULLs on
					// the smaller side.
					tuple.Tooples[smallerSideIndex] = nullTupleSmall;

					for (int i = indexKey.Length - 1; i >= 0; i--)
						indexKey[i] = keyValueGetterPairs[i][largerSideIndex](tuple);

					ToopleBufferItem joinedTuples;

					if (index.TryGetValue(indexKey, out joinedTuples))
					{
						joinedTuples.IsPaired = true;

						foreach (IToople joinedTuple in joinedTuples.Tooples)
						{
							tuple.Tooples[smallerSideIndex] = joinedTuple;

							rows++;
							yield return tuple;
						}
					}
					else
					{
						rows++;
						yield return tuple;
					}
				}

				tuple.Tooples[largerSideIndex] = nullTupleLarge;

				// Unmatched smaller rows come out last, in dictionary order.
				foreach (ToopleBufferItem toopleBufferItem in index.Values)
				{
					if (toopleBufferItem.IsPaired)
						continue;

					foreach (IToople t in toopleBufferItem.Tooples)
					{
						tuple.Tooples[smallerSideIndex] = t;

						rows++;
						yield return tuple;
					}
				}
			}
			finally
			{
				watch.Stop();
				StatisticsService.LogToStatistics(string.Empty, watch.Elapsed, rows, queryStatisticsType);
			}
		}
	}
}
