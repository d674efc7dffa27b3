namespace ValteMex.Netflow.Utils.PropertyAccessors
{
    using System.Collections.Generic;

    /// <typeparam name="T">
    /// The type of the object to retrieve information from.
    /// </typeparam>
    public class SingleTypeAccessor<T> : PropertyAccessorBase<T>
    {
        private List<string> _columns = new List<string>();
        /// <summary>
        /// Kept parallel to _columns. The converter at each index belongs to the column at the same
        /// index.
        /// </summary>
        private List<SingleTypeAcccessorConvert> _convers = new List<SingleTypeAcccessorConvert>();

        /// <summary>
        /// The way to call a conversion to do a converstion on an item. This will convert 
        /// </summary>
        public delegate object SingleTypeAcccessorConvert(T obj);

        /// <summary>
        /// Creates a new instance of the <see cref="SingleTypeAccessor{T}"/> class.
        /// </summary>
        public SingleTypeAccessor()
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="SingleTypeAccessor{T}"/> class.
        /// </summary>
        /// <param name="columname">
        /// The name of the column being represented.
        /// </param>
        public SingleTypeAccessor(string columname)
            : this(columname, null)
        {
        }

        /// <summary>
        /// A null converter makes that column return the source object itself.
        /// </summary>
        public SingleTypeAccessor(string columnname, SingleTypeAcccessorConvert convert)
        {
            AddColumn(columnname, convert);
        }

        /// <summary>
        /// Returns this so that columns can be chained in one expression.
        /// </summary>
        public SingleTypeAccessor<T> AddColumn(string column, SingleTypeAcccessorConvert convert)
        {
            _columns.Add(column);
            _convers.Add(convert);
            return this;
        }

        public override string[] Columns
        {
            get
            {
                // Returns a copy, so callers cannot change the column list through it.
                return _columns.ToArray();
            }
        }

        public override object GetValue(T obj, int index)
        {
            // An index out of range or a column without a converter returns obj unchanged instead
            // of throwing.
            if (index >= 0 && index < _convers.Count && _convers[index] != null)
            {
                return _convers[index](obj);
            }
            return obj;
        }
    }
}
