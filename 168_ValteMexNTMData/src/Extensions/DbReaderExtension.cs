/*
 * Reads one column from a data reader as T, giving default(T) when the index lies past the last
 * field or the value is DBNull.
 */
using System;
using System.Data;

namespace ValteMex.NTM.Data.Extensions
{
	public static class DbReaderExtension
	{
		public static T GetFieldIfExists<T>(this IDataReader reader, int columnIndex)
		{
			var result = default(T);
			if (reader.FieldCount > columnIndex)
			{
				var value = reader.GetValue(columnIndex);
				if (!(value is DBNull))
				{
					result = (T)value;
				}
			}
			return result;
		}
	}
}
