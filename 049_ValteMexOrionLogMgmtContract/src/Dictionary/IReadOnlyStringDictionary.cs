/*
 * Read-only string-keyed lookup whose entries enumerate as IPair; covariance in T lets a
 * dictionary of derived values stand in for one of base values.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Contract.Dictionary
{
	public interface IReadOnlyStringDictionary<out T>: IEnumerable<IPair<String, T>>, IReadOnlyCollection<IPair<String, T>>
	{
		Boolean ContainsKey(String key);
		T this[String key] { get; }

		IReadOnlyCollection<String> Keys { get; }
		IReadOnlyCollection<T> Values { get; }
	}
}
