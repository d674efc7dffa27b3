using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// Items keyed by their identifier. Derived collections read the storage through _values.
	/// </summary>
	[Serializable]
	[DataContract(Namespace = Definitions.Namespace)]
	public class Collection<K, T> : IEnumerable<T> where T : IGetIdentifier<K>
	{
		[DataMember(Name = "Values")]
		protected Dictionary<K, T> _values = new Dictionary<K, T>();

		public int Count
		{
			get { return _values.Count; }
		}

		/// <summary>
		/// Throws KeyNotFoundException for a key that is not there.
		/// </summary>
		public T this[K key]
		{
			get { return _values[key]; }
			set { _values[key] = value; }
		}

		public void Add(K key, T item)
		{
			_values.Add(key, item);
		}

		public void Add(T item)
		{
			_values.Add(item.ID, item);
		}

		public bool Remove(K key)
		{
			return _values.Remove(key);
		}

		public void Clear()
		{
			_values.Clear();
		}

		public bool ContainsKey(K key)
		{
			return _values.ContainsKey(key);
		}

		public bool TryGetValue(K key, out T item)
		{
			return _values.TryGetValue(key, out item);
		}

		/// <summary>
		/// The item with the identifier, or the default value (null) when there is none.
		/// </summary>
		public T[] ToArray()
		{
			var items = new T[_values.Count];
			_values.Values.CopyTo(items, 0);
			return items;
		}

		public T FindByID(K key)
		{
			T item;
			return _values.TryGetValue(key, out item) ? item : default(T);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _values.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Makes an element from the current row of a reader, with the caller's parameters.
		/// </summary>
		public delegate T CreateElementWithParams<P>(IDataReader reader, params P[] parameters);

		/// <summary>
		/// Runs the query and reads its rows into a collection of type C; returns the first element
		/// made, or the default when the query gives no row (or the creator gives no element).
		/// </summary>
		public static T GetCollectionItem<C, P>(CreateElementWithParams<P> createElement, string sql, SqlParameter[] sqlParameters, params P[] parameters)
			where C : Collection<K, T>, new()
		{
			var collection = new C();
			using (var command = SqlHelper.GetTextCommand(sql))
			{
				if (sqlParameters != null)
					command.Parameters.AddRange(sqlParameters);
				using (var reader = SqlHelper.ExecuteReader(command))
				{
					while (reader.Read())
					{
						var element = createElement(reader, parameters);
						if (element != null)
							collection.Add(element);
					}
				}
			}
			foreach (var element in collection)
				return element;
			return default(T);
		}
	}
}
