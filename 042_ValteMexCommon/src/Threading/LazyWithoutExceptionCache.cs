using System;
using System.Collections.Concurrent;
using System.Threading;

namespace ValteMex.Common.Threading
{
    /// <summary>
    /// A Lazy wrapper implement that allows a function to fail
    /// repeatedly by discarding the Lazy wrapper on exception.
    /// https://github.com/Microsoft/dotnet-framework-early-access/issues/1245
    /// </summary>
    public class LazyWithoutExceptionCache<T>
    {
        private readonly Func<T> valueFactory;

        private Lazy<T> lazyFactory;

        public LazyWithoutExceptionCache(Func<T> valueFactory)
        {
            this.valueFactory = valueFactory;

            // The first Lazy must exist before Value or IsValueCreated can be read, since both
            // read lazyFactory directly.
            this.ResetLazyFactory();
        }

        /// <summary>
        /// Gets the value of the T parameter that is passed when the lazy
        /// object is constructed.
        /// </summary>
        public T Value => this.lazyFactory.Value;

        /// <summary>
        /// Gets a value that indicates whether a value has been created for this Lazy instance.
        /// </summary>
        public bool IsValueCreated => this.lazyFactory.IsValueCreated;

        /// <summary>
        /// Resets the lazy factory to a new instance if the valueFactory
        /// throws an exception.  This purges previous value() results
        /// that called into the lazy valueFactory.
        /// </summary>
        private void ResetLazyFactory()
        {
            // ExecutionAndPublication lets only one thread run valueFactory at a time for this
            // Lazy; the others wait for its result or its exception.
            this.lazyFactory = new Lazy<T>(() =>
            {
                try
                {
                    return this.valueFactory();
                }
                catch
                {
                    // Swapping in a fresh Lazy before rethrowing keeps the failed one from caching
                    // the exception, so the next Value read calls valueFactory again. The caller
                    // that hit the failure still gets the exception.
                    ResetLazyFactory();
                    throw;
                }
            }, LazyThreadSafetyMode.ExecutionAndPublication);
        }
    }
}
