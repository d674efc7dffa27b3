/*
 * Builds SWQL query texts that select Uri plus the key columns of an entity, splitting the ids
 * into batches no larger than the configured limits. For single-column keys where every id parses
 * as an int, the ids are sorted, runs of consecutive values become range predicates, and the rest
 * go into parameterised IN lists. Lists filled by GetSwqlQueryCommands are instance fields that
 * are never reset, so each instance serves one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Settings;

namespace ValteMex.Orion.Core.Common
{
	public class SwisUriQueryFilterCreator
	{
		private List<string> _objectIds;
		private string _filterColumnName;

		private string _entityType;

		private int _maxSubqueryIdCount;
		private int _maxSubqueryBoundsCount;

		private bool _isAllObjectIdsIntType;

		private List<int> objectsIdsIntList = new List<int>();
		private List<string> boundsScopeFiltersList = new List<string>();
		private List<string> objectIdScopeFilterList = new List<string>();

		public SwisUriQueryFilterCreator(int maxSubqueryIdCount = 0, int maxSubqueryBoundsCount = 0)
		{
			SetMaxValues( maxSubqueryIdCount, maxSubqueryBoundsCount);
		}

		public List<SwisQueryData> GetCompoundQueries(string entityType, string[] idColumnNames, NetObjectKey[] entityIds)
		{
			// Each key becomes a parenthesised AND of column tests, for example (NodeID = '5' AND
			// Name is null). Single quotes are doubled, values are inlined, and up to
			// _maxSubqueryBoundsCount keys are OR-joined per query.
			return Split(entityIds.Select(id =>
								"(" + String.Join(" AND ", id.KeyAttributes.Select((idValue, idIndex) =>
									idValue == null
										? idColumnNames[idIndex] + " is null"
										: String.Format("{0} = '{1}'", idColumnNames[idIndex], idValue.ToString().Replace("'", "''"))
									))
								+ ")"
						).ToList(), _maxSubqueryBoundsCount)
						.Select(x => new SwisQueryData()
						{
							QueryText = $"SELECT Uri, {String.Join(", ", idColumnNames)} " +
											$"FROM {entityType} " +
											$"WHERE {String.Join(" OR ", x)} " +
											"WITH NOLOCK"
						}).ToList();
		}

		private void SetMaxValues(int maxSubqueryIdCount, int maxSubqueryBoundsCount)
		{
			// A zero argument means the limit comes from SwisUriQueryFilterSettings.
			_maxSubqueryIdCount = maxSubqueryIdCount != 0 ? maxSubqueryIdCount : Orion.Core.Common.Settings.SwisUriQueryFilterSettings.Instance.MaxSubqueryIdCount;
			_maxSubqueryBoundsCount = maxSubqueryBoundsCount != 0 ? maxSubqueryBoundsCount : Orion.Core.Common.Settings.SwisUriQueryFilterSettings.Instance.MaxSubqueryBoundsCount;
		}

		public List<SwisQueryData> GetSwqlQueryCommands(IEnumerable<string> objectIds, string filterColumnName, string entityType)
		{
			_filterColumnName = filterColumnName;
			_entityType = entityType;
			_objectIds = objectIds.ToList();

			foreach (string id in _objectIds)
			{
				// If any id fails to parse, the counts below differ and every id goes through the
				// string IN-list path.
				if (int.TryParse(id, out int intValue)) objectsIdsIntList.Add(intValue);
			}

			if (_objectIds.Count == objectsIdsIntList.Count)
			{
				objectsIdsIntList.Sort();
				_isAllObjectIdsIntType = true;
			}

			var queries = new List<SwisQueryData>();

			if (_isAllObjectIdsIntType)
			{
				FillFilterItemsList();

				queries.AddRange(GetObjectIdScopeFilterQueries(objectIdScopeFilterList));

				if (boundsScopeFiltersList.Any())
				{
					var boundsQueriesText = Split(boundsScopeFiltersList, _maxSubqueryBoundsCount)
						.Select(boundSet => "SELECT Uri, " + filterColumnName + " FROM " + entityType + " WHERE " + String.Join(" OR ", boundSet))
						.ToList();
					// When there is exactly one IN-list query and one range query, and their count
					// of two is below the larger limit, both are merged into a single query with
					// UNION ALL.
					if (queries.Count == 1 && boundsQueriesText.Count == 1 && queries.Count + boundsQueriesText.Count < Math.Max(_maxSubqueryBoundsCount, _maxSubqueryIdCount))
					{
						queries[0].QueryText = queries[0].QueryText + " UNION ALL (" + boundsQueriesText[0] + ")";
					}
					else
					{
						queries.AddRange(boundsQueriesText.Select(bq => new SwisQueryData()
						{
							QueryText = bq
						}));
					}
				}
			}
			else
			{
				queries.AddRange(GetObjectIdScopeFilterQueries(_objectIds));
			}

			return queries;
		}

		private IEnumerable<SwisQueryData> GetObjectIdScopeFilterQueries(List<string> ids)
		{
			// Parameter names restart at @id0 in every batch, and each value is passed as its
			// string form.
			return Split(ids, _maxSubqueryIdCount).Select(idsSet => new SwisQueryData()
			{
				QueryText = $"SELECT Uri, {_filterColumnName} FROM {_entityType} " +
							$"WHERE {_filterColumnName} in ({String.Join(",", idsSet.Select((_, index) => $"@id{index}"))})",

				Parameters = idsSet.Select((id, index) => new { index, id })
					.ToDictionary(x => $"id{x.index}", x => (object)x.id)
			});
		}

		public static IEnumerable<List<T>> Split<T>(List<T> array, int size)
		{
			// The float division rounds the batch count up. For example, 5 items with size 2 give
			// i = 0, 1, 2 and batches of 2, 2 and 1. An empty list yields no batches.
			for (var i = 0; i < (float)array.Count / size; i++)
			{
				yield return array.Skip(i * size).Take(size).ToList();
			}
		}

		/// <summary>
		/// Walks the sorted ints, counting adjacent pairs that differ by one. A run of four or more
		/// values (more than two pairs) becomes one range. For example, [1,2,3,4,5,9,10] yields the
		/// range 1..5, while 9 and 10 go to the IN list, added in descending order. Equal
		/// neighbours break a run.
		/// </summary>
		private void FillFilterItemsList()
		{
			int startingScopeBoundValueIndex = 0, scopeBoundIndex = 0;
			bool first = false;
			for (int i = 0; i < objectsIdsIntList.Count; i++)
			{
				if (objectsIdsIntList.Count > i + 1 && objectsIdsIntList[i] == objectsIdsIntList[i + 1] - 1)
				{
					scopeBoundIndex++;
					if (!first)
					{
						startingScopeBoundValueIndex = i;
						first = true;
					}
				}
				else
				{
					if (scopeBoundIndex > 2)
					{
						string boundsScope = String.Format($"({_filterColumnName}>= {objectsIdsIntList[startingScopeBoundValueIndex]} and {_filterColumnName}<={objectsIdsIntList[i]})");
						boundsScopeFiltersList.Add(boundsScope);
					}
					else
					{
						if (first)
						{
							for (int j = i; j >= startingScopeBoundValueIndex; j--)
							{
								objectIdScopeFilterList.Add(objectsIdsIntList[j].ToString());
							}
						}
						else { objectIdScopeFilterList.Add(objectsIdsIntList[i].ToString()); }
					}
					scopeBoundIndex = 0;
					startingScopeBoundValueIndex = 0;
					first = false;
				}
			}
		}
	}
}
