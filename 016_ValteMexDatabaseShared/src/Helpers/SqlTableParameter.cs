/*
 * Carries a sequence of objects and the name of a server table type so that they can be sent as a
 * table-valued parameter. The non-generic base lets FillParameters recognise it without knowing T.
 * Each read of Records builds a new DataTable with one column per public property of T and one row
 * per value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace ValteMex.Database.Shared.Helpers
{
    internal abstract class SqlTableParameter
    {
        public static SqlTableParameter<T> Create<T>(string parameterType, IEnumerable<T> values)
        {
            return new SqlTableParameter<T>(parameterType, values);
        }

        protected SqlTableParameter(string parameterType)
        {
            ParameterType = parameterType;
        }

        public string ParameterType { get; }
        public abstract object Records { get; }
    }

    internal class SqlTableParameter<T> : SqlTableParameter
    {
        private readonly IEnumerable<T> _values;

        public SqlTableParameter(string parameterType, IEnumerable<T> values)
        :base(parameterType)
        {
            _values = Check.NotNull(values, nameof(values));
        }

        public override object Records => CreateRecords();

        private DataTable CreateRecords()
        {
            PropertyInfo[] propertyInfoCollection = typeof(T).GetProperties();
            var recordsTable = new DataTable();

            foreach (PropertyInfo propertyInfo in propertyInfoCollection)
            {
                // DataTable columns cannot have a Nullable type, so an int? property becomes an
                // int column. Columns follow the order in which reflection returns the properties.
                recordsTable.Columns.Add(propertyInfo.Name,
                    Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType);
            }

            foreach (T value in _values)
            {
                recordsTable.Rows.Add(propertyInfoCollection
                    .Select(x => x.GetValue(value))
                    .ToArray());
            }

            return recordsTable;
        }
    }
}
