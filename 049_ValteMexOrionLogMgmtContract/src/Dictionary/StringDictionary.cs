/*
 * Dictionary keyed by string that doubles as IReadOnlyStringDictionary: inherited ContainsKey,
 * indexer and Count satisfy that interface, and explicit members supply Keys, Values and pair
 * enumeration.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Contract.Dictionary
{
	public class StringDictionary<T> : Dictionary<String, T>, IReadOnlyStringDictionary<T>
	{
		/// <summary>
		/// The default comparison is invariant-culture and case-sensitive, so "Host" and "host" are
		/// two distinct keys.
		/// </summary>
		public StringDictionary() :
			this(StringComparer.InvariantCulture)
		{
		}

		public StringDictionary(IEqualityComparer<String> comparer) : base(comparer)
		{
		}

		// IReadOnlyStringDictionary members
		IReadOnlyCollection<String> IReadOnlyStringDictionary<T>.Keys
		{
			// Returns the base Dictionary's key collection, which already implements
			// IReadOnlyCollection; Values below works the same way.
			get { return Keys; }
		}

		IReadOnlyCollection<T> IReadOnlyStringDictionary<T>.Values
		{
			get { return Values; }
		}

		IEnumerator<IPair<String, T>> IEnumerable<IPair<String, T>>.GetEnumerator()
		{
			// Each step wraps the current entry in a new Pair, so pairs follow the dictionary's
			// enumeration order and are fresh objects on every pass.
			foreach (var item in this)
				yield return new Pair<String, T>(item);
		}
	}
}
