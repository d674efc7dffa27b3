/*
 * Carries a FastBit query across a data-contract boundary as separate clause fields, and ToString
 * renders it back to query text. The source is either a table name or a nested query, and ToString
 * expands a nested query recursively inside parentheses. The column-type mapping is stored as
 * pairs of name strings so that it can be serialized. The Dictionary view is rebuilt from those
 * pairs on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Netflow.FastBit.Contract
{
	[DataContract]
	public class FastBitSerializableQuery
	{
			/// <summary>
			/// The two constructors differ only in their source: this one sets the table name and
			/// leaves the nested query null, and the other does the reverse.
			/// </summary>
			public FastBitSerializableQuery(string select, string fromTable, string where, string orderBy, int limit, bool withRoolup, Dictionary<string, Type> columnTypesMapping, IEnumerable<string> limitMappingValues)
			{
				SelectClause = select;
				FromTableClause = fromTable;
				FromQueryClause = null;
				WhereClause = where;
				OrderByClause = orderBy;
				Limit = limit;
				WithRollup = withRoolup;
				ColumnTypesMapping = columnTypesMapping;
				LimitMappingValues = limitMappingValues;
			}

			public FastBitSerializableQuery(string select, FastBitSerializableQuery fromQuery, string where, string orderBy, int limit, bool withRoolup, Dictionary<string, Type> columnTypesMapping, IEnumerable<string> limitMappingValues)
			{
				SelectClause = select;
				FromTableClause = null;
				FromQueryClause = fromQuery;
				WhereClause = where;
				OrderByClause = orderBy;
				Limit = limit;
				WithRollup = withRoolup;
				ColumnTypesMapping = columnTypesMapping;
				LimitMappingValues = limitMappingValues;
			}

			[DataMember]
			public string SelectClause { get; private set; }

			[DataMember]
			public Tuple<string, string>[] ColumnTypesMappingArray { get; private set; }

			/// <summary>
			/// Not a data member. Each get builds a new Dictionary, so changes made to the returned
			/// object are not stored. Set replaces the array with key and full-type-name pairs, in
			/// the order the dictionary enumerates them.
			/// </summary>
			public Dictionary<string, Type> ColumnTypesMapping
			{
				get
				{
					var dict = new Dictionary<string, Type>();
					foreach (var t in ColumnTypesMappingArray)
					{
						dict.Add(t.Item1,Type.GetType(t.Item2));
					}
					return dict;
				}
				set
				{
					ColumnTypesMappingArray = new Tuple<string, string>[value.Count];
					int i = 0;
					foreach (var kvp in value)
					{
						Tuple<string, string> pair = new Tuple<string, string>(kvp.Key,kvp.Value.FullName);
						ColumnTypesMappingArray[i] = pair;
						i++;
					}
				}
			}

			[DataMember]
			public IEnumerable<string> LimitMappingValues { get; private set; }

			[DataMember]
			public string FromTableClause { get; private set; }
			
			[DataMember]
			public FastBitSerializableQuery FromQueryClause { get; private set; }

			[DataMember]
			public string WhereClause { get; private set; }

			[DataMember]
			public string OrderByClause { get; private set; }

			/// <summary>
			/// Unlike the clause properties, Limit and WithRollup can be changed after
			/// construction.
			/// </summary>
			[DataMember]
			public int Limit { get; set; }

			[DataMember]
			public bool WithRollup { get; set; }

			public override string ToString()
			{
				var limitMappingStr = string.Empty;
				// Values are joined with commas, so ["a","b"] gives "LIMITMAPPINGVALUES a,b".
				if (LimitMappingValues != null && LimitMappingValues.Count() > 0)
				{
					var del = string.Empty;
					var limitMappingValuesStr = string.Empty;
					foreach (var item in LimitMappingValues)
					{
						limitMappingValuesStr += del + item;
						del = ",";
					}
					limitMappingStr = "LIMITMAPPINGVALUES " + limitMappingValuesStr;
				}

				// An empty clause still leaves its line break, and Trim removes whitespace only at
				// the ends. For example, select "a", table "t", where "x>1" and Limit 10 gives
				// SELECT, FROM and WHERE lines, then two blank lines, then "WITH LIMIT 10". A
				// Limit of -1 drops the limit clause.
				string queryTemplate = "SELECT {0}\r\nFROM {1} \r\n{2}\r\n{3}\r\n{4}\r\n{5}\r\n{6}";

				return string.Format(
					queryTemplate,
					SelectClause,
					FromTableClause ?? string.Format("\r\n(\r\n{0}\r\n)", FromQueryClause),
					(string.IsNullOrWhiteSpace(WhereClause) ? string.Empty : "WHERE " + WhereClause),
					limitMappingStr,
					(string.IsNullOrWhiteSpace(OrderByClause) ? string.Empty : "ORDER BY " + OrderByClause),
					((Limit == -1) ? string.Empty : "WITH LIMIT " + Limit),
					(WithRollup ? "WITH ROLLUP" : string.Empty)).Trim();
			}
		}
}
