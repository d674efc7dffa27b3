namespace ValteMex.NTM.Data.Filters
{
    using System;

    /// <summary>
    /// Represents a generic filter with a name and a filter function.
    /// </summary>
    /// <typeparam name="T">The type of items that the filter operates on.</typeparam>
    public interface IFilter<T>
    {
        /// <summary>
        /// Gets or sets the name of the filter.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the filter function used to filter elements.
        /// </summary>
        Func<T, bool> FilterFunction { get; set; }
    }
}
