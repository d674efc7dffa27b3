/*
 * Holds a lazily created reference that is refreshed on every read of Value. The first read builds
 * it with valueFactory, and each later read passes the current value to updateFactory. Both steps
 * publish through a compare-and-swap. A thread whose field changed underneath it discards its own
 * result rather than overwriting the one installed first.
 */
using System;
using System.Threading;

namespace ValteMex.Orion.Core.Common.InformationService
{
    /// <summary>
    /// Represents a reference type value that can be updated using a factory.
    /// </summary>
    /// <typeparam name="T">Type of value</typeparam>
    public class Updateable<T>
        where T : class
    {
        private T value;
        private readonly Func<T> valueFactory;
        private readonly Func<T, T> updateFactory;

        public T Value
        {
            get
            {
                if (value == null)
                {
                    T value = valueFactory();
                    Interlocked.CompareExchange(ref this.value, value, null);
                }
                else
                {
                    T current = this.value;
                    var result = updateFactory(current);
                    Interlocked.CompareExchange(ref this.value, result, current);
                }

                // This is the field, not the local, so every caller gets the value that won any
                // race. A null from either factory leaves the field null, and the next read starts
                // over with valueFactory.
                return value;
            }
        }

        public Updateable(Func<T> valueFactory, Func<T, T> updateFactory)
        {
            if (valueFactory == null) throw new ArgumentNullException(nameof(valueFactory));
            if (updateFactory == null) throw new ArgumentNullException(nameof(updateFactory));

            this.valueFactory = valueFactory;
            this.updateFactory = updateFactory;
        }

    }
}
