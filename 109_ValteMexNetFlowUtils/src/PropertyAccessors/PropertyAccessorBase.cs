namespace ValteMex.Netflow.Utils.PropertyAccessors
{
    /// <summary>
    /// Provides a base class to get values about an object.
    /// </summary>
    /// <remarks>
    /// Can be used as a way to quickly get the column name of a piece of data, and its value for a given object.
    /// </remarks>
    /// <typeparam name="T">
    /// The type of object which will be the source of data retrieved by this accessor.
    /// </typeparam>
    public abstract class PropertyAccessorBase<T>
    {
        /// <summary>
        /// Gets the list of columns being presented.
        /// </summary>
        public abstract string[] Columns { get; }

        /// <summary>
        /// Gets a value of the given object, which is defined by the index.
        /// </summary>
        /// <remarks>
        /// The index of the value to be retrieved will determine how the value of <paramref name="obj"/> is used to determine what value to return.
        /// </remarks>
        /// <param name="obj">
        /// The object to retrieve a value for.
        /// </param>
        /// <param name="index">
        /// The index of the value to retreive.
        /// </param>
        /// <returns>
        /// The value at the given index.
        /// </returns>
        public abstract object GetValue(T obj, int index);
    }
}
