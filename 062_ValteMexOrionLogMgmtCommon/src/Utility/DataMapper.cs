/*
 * Builds objects of T from DataRow values. The static constructor runs once per T and compiles a
 * typed setter for each public property that has a public setter. Each mapping call pairs the
 * table's columns with those setters, after any renames from a ColumnToPropertyMapping, and adds
 * any value providers. It then creates a new T for each row and applies every pairing. Results are
 * produced lazily, and DateTime and DateTime? values read from columns pass through AsUtc.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

using ValteMex.Orion.LogMgmt.Shared.Extensions;

namespace ValteMex.Orion.LogMgmt.Common.Utility
{
    public class DataMapper<T> : DataMapperBase where T : class, new()
    {
        private class MatchedMapping
        {
            private readonly int columnIndex;
            private readonly Delegate valueProvider;
            private readonly Action<T, DataRow, int, Delegate> propertySetter;

            public MatchedMapping(int columnIndex, Delegate valueProvider, Action<T, DataRow, int, Delegate> propertySetter)
            {
                this.columnIndex = columnIndex;
                this.valueProvider = valueProvider;
                this.propertySetter = propertySetter;
            }

            public void Map(T instance, DataRow dataRow)
            {
                propertySetter(instance, dataRow, columnIndex, valueProvider);
            }
        }

        /// <summary>
        /// One is created for each settable property. Create picks the DateTime or DateTime?
        /// subclass when the type matches, then binds the property's setter into a typed delegate,
        /// so mapping a row calls the setter directly instead of through reflection.
        /// </summary>
        private class DataRowToPropertyAssigner<TProperty>
        {
            private Action<T, TProperty> setDelegate;

            public static Action<T, DataRow, int, Delegate> Create(PropertyInfo propertyInfo)
            {
                DataRowToPropertyAssigner<TProperty> instance;

                Type propertyType = typeof(TProperty);
                if (propertyType == typeof(DateTime))
                {
                    // The cast through object is needed because the compiler cannot relate the
                    // DateTime subclass to DataRowToPropertyAssigner<TProperty>; at run time
                    // TProperty is DateTime, so the cast succeeds.
                    instance = (DataRowToPropertyAssigner<TProperty>)(object)new DataRowToDateTimePropertyAssigner();
                }
                else if (propertyType.IsGenericType && propertyType.GetGenericTypeDefinition() == typeof(Nullable<>) && Nullable.GetUnderlyingType(propertyType) == typeof(DateTime))
                {
                    instance = (DataRowToPropertyAssigner<TProperty>)(object)new DataRowToNullableDateTimePropertyAssigner();
                }
                else
                {
                    instance = new DataRowToPropertyAssigner<TProperty>();
                }

                // This is an open delegate over the setter: its first argument is the object to
                // set, so one delegate serves every instance.
                instance.setDelegate = (Action<T, TProperty>)Delegate.CreateDelegate(typeof(Action<T, TProperty>), propertyInfo.SetMethod);

                return instance.MapDataRowToProperty;
            }

            protected virtual TProperty GetRowFieldValue(DataRow dataRow, int columnIndex)
            {
                // Field<TProperty> turns DBNull into null for reference and nullable types, and
                // throws InvalidCastException when a non-nullable value type meets DBNull.
                return dataRow.Field<TProperty>(columnIndex);
            }

            private void MapDataRowToProperty(T entity, DataRow dataRow, int columnIndex, Delegate provider)
            {
                // When a provider is present the column index is ignored and the provider reads
                // the whole row.
                TProperty propertyValue = provider == null ? GetRowFieldValue(dataRow, columnIndex) : ((Func<DataRow, TProperty>)provider)(dataRow);
                setDelegate(entity, propertyValue);
            }
        }

        private class DataRowToDateTimePropertyAssigner : DataRowToPropertyAssigner<DateTime>
        {
            protected override DateTime GetRowFieldValue(DataRow dataRow, int columnIndex)
            {
                return dataRow.Field<DateTime>(columnIndex).AsUtc();
            }
        }

        private class DataRowToNullableDateTimePropertyAssigner : DataRowToPropertyAssigner<DateTime?>
        {
            protected override DateTime? GetRowFieldValue(DataRow dataRow, int columnIndex)
            {
                return dataRow.Field<DateTime?>(columnIndex).AsUtc();
            }
        }

        private static readonly Dictionary<string, string> EmptyRenameMapping = new Dictionary<string, string>(0);

        /// <summary>
        /// Keyed by property name with case ignored, and written only by the static constructor.
        /// </summary>
        private static readonly Dictionary<string, Action<T, DataRow, int, Delegate>> PropertyMappings = new Dictionary<string, Action<T, DataRow, int, Delegate>>(Comparer);

        static DataMapper()
        {
            Type type = typeof(T);
            foreach (PropertyInfo propertyInfo in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(property => property.CanWrite && property.SetMethod.IsPublic))
            {
                // DataRowToPropertyAssigner<> is nested in the generic DataMapper<T>, so its open
                // form takes two type arguments, T first and then the property type; Create is
                // then invoked by reflection once for each property.
                Action<T, DataRow, int, Delegate> propertyMapping = (Action<T, DataRow, int, Delegate>)typeof(DataRowToPropertyAssigner<>).MakeGenericType(type, propertyInfo.PropertyType).InvokeMember("Create", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, new object[] { propertyInfo, });

                PropertyMappings[propertyInfo.Name] = propertyMapping;
            }
        }

        public IEnumerable<T> MapTable(DataTable table)
        {
            return MapTable(table, null);
        }

        public IEnumerable<T> MapTable(DataTable table, ColumnToPropertyMapping<T> columnToPropertyMapping)
        {
            if (table == null || table.Rows.Count == 0)
            {
                return Enumerable.Empty<T>();
            }

            return MapDataRows(table.Rows.Cast<DataRow>(), columnToPropertyMapping, table.Columns);
        }

        public IEnumerable<T> MapRows(IEnumerable<DataRow> rows)
        {
            return MapRows(rows, null);
        }

        public IEnumerable<T> MapRows(IEnumerable<DataRow> rows, ColumnToPropertyMapping<T> columnToPropertyMapping)
        {
            if (rows == null)
            {
                return Enumerable.Empty<T>();
            }

            // rows is enumerated here and again when results are read, so it must yield the same
            // rows each time; the first row's table supplies the column ordinals used for every
            // row.
            DataRow firstRow = rows.FirstOrDefault();

            if (firstRow == null)
            {
                return Enumerable.Empty<T>();
            }

            return MapDataRows(rows, columnToPropertyMapping, firstRow.Table.Columns);
        }

        /// <summary>
        /// As an iterator, this does nothing until it is enumerated; every enumeration rebuilds the
        /// matching and creates fresh instances.
        /// </summary>
        private static IEnumerable<T> MapDataRows(IEnumerable<DataRow> rows, ColumnToPropertyMapping<T> columnToPropertyMapping, DataColumnCollection columns)
        {
            List<MatchedMapping> matchingMapping = FindMatchingProperties(columnToPropertyMapping, columns);
            foreach (DataRow row in rows)
            {
                var instance = new T();
                foreach (MatchedMapping matchedMapping in matchingMapping)
                {
                    matchedMapping.Map(instance, row);
                }

                yield return instance;
            }
        }

        /// <summary>
        /// Example: with no renames, a column "nodeid" fills property NodeId; with a rename from
        /// "Id" to "NodeId", the column "Id" fills it instead. A column that matches no property is
        /// ignored.
        /// </summary>
        private static List<MatchedMapping> FindMatchingProperties(ColumnToPropertyMapping<T> columnToPropertyMapping, DataColumnCollection columns)
        {
            IReadOnlyDictionary<string, string> renameDictionary = columnToPropertyMapping?.RenameMappings ?? EmptyRenameMapping;

            var matchedMapping = new Dictionary<string, MatchedMapping>(Comparer);

            // add implicit mapping for columns that match a property name
            foreach (DataColumn column in columns)
            {
                var propertyName = column.ColumnName;
                if (renameDictionary.TryGetValue(propertyName, out string renamedProperty))
                {
                    propertyName = renamedProperty;
                }

                if (PropertyMappings.TryGetValue(propertyName, out Action<T, DataRow, int, Delegate> propertyMapping))
                {
                    // If two columns reach the same property, such as "NodeId" and a column
                    // renamed to it, the column with the higher ordinal wins.
                    matchedMapping[propertyName] = new MatchedMapping(column.Ordinal, null, propertyMapping);
                }
            }

            // add explicit mapping from columns to properties with provider mapping overriding explicit mapping
            foreach (KeyValuePair<string, Delegate> provider in columnToPropertyMapping?.ProviderMapping ?? Enumerable.Empty<KeyValuePair<string, Delegate>>())
            {
                if (PropertyMappings.TryGetValue(provider.Key, out Action<T, DataRow, int, Delegate> propertyMapping))
                {
                    // A provider replaces any column match for its property. The ordinal 0 is
                    // never read because the provider is non-null. Providers for properties
                    // without a public setter are dropped.
                    matchedMapping[provider.Key] = new MatchedMapping(0, provider.Value, propertyMapping);
                }
            }

            return matchedMapping.Values.ToList();
        }
    }
}
