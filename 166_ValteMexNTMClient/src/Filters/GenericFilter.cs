using System;
using ValteMex.NTM.Data.Filters;

namespace ValteMex.NTM.Client.Filters
{
    /// <summary>
    /// This is a generic 'class' for a filter that works for all entity types.
    /// Note: This is NOT serialisable, and hence it can only be used client side.
    /// </summary>
    internal class GenericFilter<T> : IFilter<T>
    {
        /// <summary>
        /// Leaves FilterFunction null until a caller assigns it through the property.
        /// </summary>
        public GenericFilter(string name)
        {
            Name = name;
        }

        public GenericFilter(string name, Func<T, bool> func)
        {
            Name = name;
            FilterFunction = func;
        }

        public string Name { get; set; }

        /// <summary>
        /// Settable after construction, so the test can be swapped without a new filter.
        /// </summary>
        public Func<T, bool> FilterFunction { get; set; }
    }
}
