/*
 * Wraps either a dictionary or a data reader behind one string indexer. Each factory method sets
 * exactly one source, and lookups read from whichever source is set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace ValteMex.Orion.Common
{
	public class LookupAdapter : IIndexerLookup
	{
		readonly IDictionary<string, object> _dictionary;

		readonly IDataReader _reader;

		public static LookupAdapter FromDictionary(IDictionary<string, object> dictionary)
		{
			return new LookupAdapter(dictionary, null);
		}
		public static LookupAdapter FromDataReader(IDataReader reader)
		{
			return new LookupAdapter(null, reader);
		}

		private LookupAdapter(IDictionary<string, object> dictionary, IDataReader reader)
		{
			_dictionary = dictionary;
			_reader = reader;
		}
		#region IIndexerLookup Members
		public object this[string name]
		{
			get
			{
				// The reader is checked first. If neither source is set, for example because a
				// factory got null, the indexer returns null.
				if (_reader != null)
				{
					return _reader[name];
				}
				else if (_dictionary != null)
				{
					return _dictionary[name];
				}
				return null;
			}
		}
		#endregion
	}
}
