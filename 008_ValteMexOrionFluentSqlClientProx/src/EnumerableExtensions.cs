namespace ValteMex.Orion.FluentSqlClientProxy
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Reflection;

	/// <summary>
	/// Extensions method for <see cref="IEnumerable{T}" />.
	/// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Converts IEnumerable to instance of <see cref="DataTable"/>. <paramref name="columnNames"/> contain 
        /// names of properties from type <typeparamref name="T"/> which should be converted to columns of resulting
        /// <see cref="DataTable"/>.
        /// </summary>
        /// <typeparam name="T">Type which will be converted to <see cref="DataTable"/>.</typeparam>
        /// <param name="source"><see cref="IEnumerable{T}"/> instance which will be converted to <see cref="DataTable"/>.</param>
        /// <param name="columnNames">Collection of names of properties which should be used as columns of resulting <see cref="DataTable"/>.</param>
        /// <returns>Instance of <see cref="DataTable"/> with converted data.</returns>
        /// <exception cref="ArgumentNullException">In case source is null.</exception>
        /// <exception cref="ArgumentNullException">In case columnNames is null.</exception>
        /// <exception cref="ArgumentException">In case columnNames collection is empty.</exception>
        /// <exception cref="ArgumentOutOfRangeException">In case type <typeparamref name="T"/> does not contain property defined in columnNames.</exception>
        public static DataTable ToDataTable<T>(this IEnumerable<T> source, params string[] columnNames)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (columnNames == null)
            {
                throw new ArgumentNullException("columnNames");
            }
            if (columnNames.Length == 0)
            {
                throw new ArgumentException("Collection of property names is empty.", "columnNames");
            }

            // ToDictionary throws if two properties share a name, for example a "new" property
            // that hides a base one, and non-public properties are included too.
            var propertiesDictionary = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).ToDictionary(p => p.Name);

            var table = new DataTable();

            foreach (string columnName in columnNames)
            {
                // Names match case-sensitively against property names, so "id" does not find a
                // property called Id.
                if (!propertiesDictionary.ContainsKey(columnName))
                {
                    throw new ArgumentOutOfRangeException("columnName", columnName, string.Format("Class {0} does not contain {1} property.", typeof(T), columnName));
                }
                var type = propertiesDictionary[columnName].PropertyType;
                // Nullable<T> is unwrapped because DataColumn rejects Nullable types; a null value
                // is then stored as DBNull in the row.
                table.Columns.Add(new DataColumn(columnName, Nullable.GetUnderlyingType(type) ?? type));
            }

            foreach (var item in source)
            {
                // Column order follows columnNames, so row[i] matches the column added in step i;
                // an empty source gives a table with columns and no rows.
                var row = new object[table.Columns.Count];
                for (int i = 0; i < columnNames.Length; i++)
                {
                    row[i] = propertiesDictionary[columnNames[i]].GetValue(item, null);
                }
                table.Rows.Add(row);
            }

            return table;
        }
    }
}
