/*
 * Computes a value lazily through the supplied delegate and reuses it until the expiry span has
 * passed since the last computation. Each read of Value checks the deadline and, once it has
 * passed, calls the delegate again and moves the deadline forward.
 */
using System;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Utils.Caching
{
    public class ValueCache<T>
    {
        readonly TimeSpan expiryTime;
        readonly Func<T> getValue;
        T value;
        /// <summary>
        /// Starts at MinValue, so the first read of Value calls the delegate.
        /// </summary>
        DateTime validUntil = DateTime.MinValue;

        public ValueCache(Func<T> getValue, TimeSpan expiryTime)
        {
            Require.NotNull(getValue, nameof(getValue));
            Require.NotNull(expiryTime, nameof(expiryTime));
               
            this.getValue = getValue;
            this.expiryTime = expiryTime;
        }

        public T Value
        {
            get
            {
                if (IsValueExpired())
                {
                    value = getValue();
                    UpdateValidUntil();
                }

                return value;
            }
        }
        
        bool IsValueExpired()
        {
            return DateTime.Now > validUntil;
        }

        void UpdateValidUntil()
        {
            validUntil = DateTime.Now.Add(expiryTime);
        }
    }
}
