using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Topology.Framework.Common
{
    /// <summary>
    /// Passes a value on, or gives null when the value is null or not acceptable.
    /// </summary>
    public interface IValidator<T> where T : class
    {
        T Check(T value);
    }

    public sealed class Validator<T> : IValidator<T> where T : class
    {
        private readonly Func<T, bool> isValid;

        public Validator(Func<T, bool> isValid)
        {
            this.isValid = isValid;
        }

        public T Check(T value)
        {
            return value != null && isValid(value) ? value : null;
        }
    }

    /// <summary>
    /// Hands out one shared instance per distinct value, so that equal features are one object.
    /// </summary>
    public sealed class Memoize<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> cache = new Dictionary<TKey, TValue>();
        private readonly Func<TKey, TValue> create;

        public Memoize(Func<TKey, TValue> create)
        {
            this.create = create;
        }

        /// <summary>
        /// A null key gives the default value.
        /// </summary>
        public TValue Get(TKey key)
        {
            if (key == null)
            {
                return default(TValue);
            }

            TValue value;
            if (!cache.TryGetValue(key, out value))
            {
                value = create(key);
                cache.Add(key, value);
            }

            return value;
        }
    }

    public static class Memoize
    {
        public static Memoize<T, T> CreateForImmutable<T>()
        {
            return new Memoize<T, T>(value => value);
        }
    }
}
