/*
 * Keeps named filters grouped by the type they test, and uses them to drop items from lists and
 * dictionaries. Filters live in one dictionary keyed by typeof(T), stored as object, and are cast
 * back to IFilter<T> when read. A filter function that returns true removes the item, so each
 * filter describes what to exclude.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.NTM.Data.Filters
{
	public class FiltersManager
	{
		private readonly Dictionary<System.Type, List<object>> filters;

		public FiltersManager()
		{
			filters = new Dictionary<System.Type, List<object>>();
		}

		public void AddFilter<T>(IFilter<T> filter)
		{
			System.Type key = typeof(T);
			if (!filters.ContainsKey(key))
			{
				filters.Add(key, new List<object>());
			}

			// Removing by name first keeps names unique per type: adding a filter named "x" twice
			// leaves only the second.
			RemoveFilter<T>(filter.Name);

			filters[key].Add(filter);
		}

		public void RemoveFilter<T>(string filterName)
		{
			System.Type key = typeof(T);
			if (!filters.ContainsKey(key)) return;

			filters[key].RemoveAll(f =>
			{
				var filterT = f as IFilter<T>;
				return (filterT != null && filterT.Name == filterName);
			});
		}

		public void RemoveFilters<T>()
		{
			System.Type key = typeof(T);
			if (!filters.ContainsKey(key)) return;

			filters[key].Clear();
		}

		public void ClearFilters()
		{
			filters.Clear();
		}

		public List<IFilter<T>> GetFilters<T>()
		{
			System.Type key = typeof(T);

			if (!filters.ContainsKey(key))
				return new List<IFilter<T>>();

			return filters[key].Cast<IFilter<T>>().ToList();
		}
		
		public IFilter<T> GetFilter<T>(string filterName)
		{
			System.Type key = typeof(T);

			object result = null;
			if (filters.ContainsKey(key))
			{
				result = filters[key].FirstOrDefault(f =>
				{
					var filterT = f as IFilter<T>;
					return (filterT != null && filterT.Name == filterName);
				});
			}

			// Returns null when the type has no filters or none carries the given name.
			return (IFilter<T>)result;
		}

		public System.Collections.Generic.List<T> ApplyFiltersToList<T>(System.Collections.Generic.IEnumerable<T> collection)
		{
			return collection.Where(ApplyFiltersInternal).ToList();
		}

		public Dictionary<TKey, T> ApplyFiltersToDictionary<TKey, T>(Dictionary<TKey, T> collection)
		{
			return collection
				.Where(entry => ApplyFiltersInternal(entry.Value))
				.ToDictionary(entry => entry.Key, entry => entry.Value);
		}

		/// <summary>
		/// The key is the caller's static T, so items passed as a base type are checked only
		/// against filters registered for that base type; with no filters, every item passes.
		/// </summary>
		private bool ApplyFiltersInternal<T>(T item)
		{
			List<IFilter<T>> currentTypeFilters = GetFilters<T>(); 

			foreach (var filter in currentTypeFilters)
			{
				if (filter.FilterFunction(item)) return false;
			}
			return true;
		}

	}
}
