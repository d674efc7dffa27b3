/*
 * Maps an object of type T to column values in one of two ways: through one converter per column,
 * or through a single converter that receives the column index. Columns and per-column converters
 * are kept in parallel lists. GetValue picks the converter for the given index first, then falls
 * back to the index-based converter, and then to the object itself.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Data
{
    public class SinglePropertyAccessor<T> : PropertyAccessorBase<T>
    {
        public delegate object MultiPropertyAccessortConvert(int index, T obj);

        public delegate object SinglePropertyAcccessorConvert(T obj);

        private MultiPropertyAccessortConvert _convert;
        private List<string> _columns = new List<string>();
        private List<SinglePropertyAcccessorConvert> _convers = new List<SinglePropertyAcccessorConvert>();

        public SinglePropertyAccessor()
        {
        }

        public SinglePropertyAccessor(MultiPropertyAccessortConvert convert, params string[] columns)
        {
            _convert = convert;
            _columns.AddRange(columns);
        }

        /// <summary>
        /// Converter just return value as is.
        /// </summary>
        /// <param name="columname"></param>
        public SinglePropertyAccessor(string columname)
            : this(columname, null)
        { }

        /// <summary>
        /// Converter takes only argument T obj and return.
        /// </summary>
        /// <param name="columnname"></param>
        /// <param name="convert"></param>
        public SinglePropertyAccessor(string columnname, SinglePropertyAcccessorConvert convert)
        {
            AddColumn(columnname, convert);
        }

        public SinglePropertyAccessor<T> AddColumn(string column, SinglePropertyAcccessorConvert convert)
        {
            while (_convers.Count < _columns.Count) _convers.Add(null);
            _columns.Add(column);
            _convers.Add(convert);
            return this;
        }

        public override string[] Columns
        {
            // Returns a fresh array on each call, so callers cannot change the column list through
            // it.
            get { return _columns.ToArray(); }
        }

        public override object GetValue(T obj, int index)
        {
            if (index >= 0 && index < _convers.Count && _convers[index] != null)
            {
                return _convers[index](obj);
            }
            // When there is no converter at all, as after the single-column constructor with a
            // null converter, the object itself is the value.
            return _convert != null ? _convert(index, obj) : obj;
        }
    }
}
