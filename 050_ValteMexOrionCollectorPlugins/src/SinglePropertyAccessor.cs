/*
 * Maps an object of type T to column values by index. SinglePropertyAccessor resolves each index
 * first through a converter attached to that column, then through a shared delegate given to the
 * constructor, and otherwise returns the object itself.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Collector.Plugins
{
    public abstract class PropertyAccessorBase<T>
    {
        public abstract String[] Columns { get; }

        public abstract object GetValue(T obj, int index);
    }

    public class SinglePropertyAccessor<T>:PropertyAccessorBase<T>
    {
        private readonly List<string> _columns = new List<string>();
        private readonly List<Func<T, object>> _convers=new List<Func<T,object>>();
        private MultiPropertyAccessortConvert _convert;

        public SinglePropertyAccessor()
        {
        }

        public SinglePropertyAccessor(MultiPropertyAccessortConvert convert, params string[] columns)
        {
            _convert = convert;
            _columns.AddRange(columns);
        }

        /// <summary>
        /// Pads the converter list with nulls so that the new converter sits at the same index as
        /// its column. Example: after the constructor with columns A and B, adding C gives
        /// converters null, null, f. Index 2 then uses f, while 0 and 1 fall back to the shared
        /// delegate.
        /// </summary>
        public SinglePropertyAccessor<T> AddColumn(string column, Func<T, object> convert)
        {
            while (_convers.Count < _columns.Count) _convers.Add(null);
            _columns.Add(column);
            _convers.Add(convert);
            return this;
        }

        public override string[] Columns
        {
            get
            {
                return _columns.ToArray();
            }
        }

        /// <summary>
        /// Indexes outside the converter list, negative ones included, go straight to the shared
        /// delegate or to the object.
        /// </summary>
        public override object GetValue(T obj, int index)
        {
            if (index >= 0 && index < _convers.Count && _convers[index] != null)
            {
                return _convers[index].Invoke(obj);
            }

            if (_convert != null)
            {
                return _convert.Invoke(index, obj);
            }
            return obj;
        }

        public delegate object MultiPropertyAccessortConvert(int index, T obj);
    }
}
